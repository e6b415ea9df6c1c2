using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Computer opponent that drives a head and two paddle transforms to block the ball, choosing a
/// paddle by which side of the table centre the ball is on.
/// </summary>
public class AIPlayer : MonoBehaviour
{
    private const bool BUNT = true;

    private BallVelocityNet m_Ball;
    private Transform m_HeadTransform;
    private Transform m_LeftPaddleTransform;
    private Transform m_RightPaddleTransform;
    private Transform m_CenterTransform;
    private Vector3 m_LeftStartPosn;
    private Vector3 m_RightStartPosn;
    private float m_Speed = 15f;

    /// <summary>
    /// The transforms must be assigned before the coroutine starts, since its first step moves
    /// them.
    /// </summary>
    public void Initialize(Transform head, Transform leftPaddle, Transform rightPaddle)
    {
        m_HeadTransform = head;
        m_LeftPaddleTransform = leftPaddle;
        m_RightPaddleTransform = rightPaddle;

        StartCoroutine(WaitAndInitialize());
    }

    IEnumerator WaitAndInitialize()
    {
        // Move head up to be positioned like an eyeball
        m_HeadTransform.position += (Vector3.up * 11);

        // Set paddle positions to overlap the player's and tweak slightly
        m_LeftPaddleTransform.position = m_HeadTransform.position + new Vector3(5f, -5, 0);
        m_RightPaddleTransform.position = m_HeadTransform.position + new Vector3(-5f, -5, 0);

        // Look at the center of the table (server will spawn a GameObject with this tag)
        while (m_CenterTransform == null)
        {
            GameObject center = GameObject.FindGameObjectWithTag("Center");
            m_CenterTransform = center != null ? center.transform : null;
            yield return null;
        }

        m_HeadTransform.LookAt(m_CenterTransform);
        
        // Point paddles to floor and face outwards
        m_LeftPaddleTransform.LookAt(m_CenterTransform);
        // Keeps only the yaw from LookAt and forces pitch to -90, so the paddle faces the floor
        // whatever height the centre is at.
        m_LeftPaddleTransform.eulerAngles = new Vector3(-90, m_LeftPaddleTransform.eulerAngles.y, -0);

        m_RightPaddleTransform.LookAt(m_CenterTransform);
        m_RightPaddleTransform.eulerAngles = new Vector3(-90, m_RightPaddleTransform.eulerAngles.y, 0);

        // Store start positions to return to after player hits the ball back
        m_LeftStartPosn = m_LeftPaddleTransform.position;
        m_RightStartPosn = m_RightPaddleTransform.position;
    }

    // LateUpdate is a bad time to look for Ball since Net.Serialise transmitted from Update() will have 1-frame lag
    void Update()
    {
        // Switch off AI hit type here
        BuntHit();
    }

    void VelocityHit()
    {
        if (m_CenterTransform == null)
        {
            return;
        }

        // Hit ball when it comes over my side of table (defined by Center position x)
        if (m_Ball == null)
        {
            m_Ball = FindObjectOfType<BallVelocityNet>();

            // Return paddles to start position
            if (m_LeftPaddleTransform != null)
            {
                m_LeftPaddleTransform.position = Vector3.MoveTowards(m_LeftPaddleTransform.position, m_LeftStartPosn, m_Speed * Time.deltaTime);
            }

            if (m_RightPaddleTransform != null)
            {
                m_RightPaddleTransform.position = Vector3.MoveTowards(m_RightPaddleTransform.position, m_RightStartPosn, m_Speed * Time.deltaTime);
            }
        }
        else
        {
            Vector3 hitPosn = m_Ball.transform.position;

            // The ball's x against the centre's x picks the side; a ball exactly on the centre
            // line counts as the left paddle's.
            if (m_Ball.transform.position.x <= m_CenterTransform.position.x)
            {
                // Chases only when the ball is nearer the centre in z than the paddle is, so the
                // paddle never moves outwards past its own lane.
                if (Mathf.Abs(hitPosn.z - m_CenterTransform.position.z) < Mathf.Abs(m_LeftPaddleTransform.position.z - m_CenterTransform.position.z))
                {
                    // Stop paddle from switching sides when ball is in the middle
                    if (Mathf.Abs(hitPosn.z - m_LeftPaddleTransform.position.z) > 2.0f)
                    {
                        hitPosn.z = m_LeftStartPosn.z;
                    }

                    // MoveTowards caps each step at m_Speed * deltaTime, for example 15 * 0.02 =
                    // 0.3 units in a 50 fps frame.
                    m_LeftPaddleTransform.position = Vector3.MoveTowards(m_LeftPaddleTransform.position, hitPosn, m_Speed * Time.deltaTime);
                }
            }
            else if (m_Ball.transform.position.x > m_CenterTransform.position.x) // Two conditions is cheap, but won't be if tuning isClose to avoid twitching
            {
                if (Mathf.Abs(hitPosn.z - m_CenterTransform.position.z) < Mathf.Abs(m_RightPaddleTransform.position.z - m_CenterTransform.position.z))
                {
                    // Stop paddle from switching sides when ball is in the middle
                    if (Mathf.Abs(hitPosn.z - m_RightPaddleTransform.position.z) > 2.0f)
                    {
                        hitPosn.z = m_RightStartPosn.z;
                    }

                    m_RightPaddleTransform.position = Vector3.MoveTowards(m_RightPaddleTransform.position, hitPosn, m_Speed * Time.deltaTime);
                }
            }
        }
    }

    /// <summary>
    /// Blocks without chasing in z: the paddle keeps its home z and only follows the ball in x and
    /// y.
    /// </summary>
    void BuntHit()
    {
        if (m_CenterTransform == null)
        {
            return;
        }

        // Bunt ball when it crosses net on my side of table (defined by Center position x)
        if (m_Ball == null)
        {
            m_Ball = FindObjectOfType<BallVelocityNet>();

            // Return paddles to start position
            if (m_LeftPaddleTransform != null)
            {
                m_LeftPaddleTransform.position = Vector3.MoveTowards(m_LeftPaddleTransform.position, m_LeftStartPosn, m_Speed * Time.deltaTime);
            }

            if (m_RightPaddleTransform != null)
            {
                m_RightPaddleTransform.position = Vector3.MoveTowards(m_RightPaddleTransform.position, m_RightStartPosn, m_Speed * Time.deltaTime);
            }
        }
        else
        {
            Vector3 hitPosn = m_Ball.transform.position;

            if (m_Ball.transform.position.x <= m_CenterTransform.position.x)
            {
                if (Mathf.Abs(hitPosn.z - m_CenterTransform.position.z) < Mathf.Abs(m_LeftPaddleTransform.position.z - m_CenterTransform.position.z))
                {
                    // The paddle always keeps its home z in this mode.
                    hitPosn.z = m_LeftStartPosn.z;

                    // Stops within 0.5 units of the target so the paddle does not jitter around
                    // the ball position.
                    if (Vector3.Distance(m_LeftPaddleTransform.position, hitPosn) > 0.5f)
                    {
                        m_LeftPaddleTransform.position = Vector3.MoveTowards(m_LeftPaddleTransform.position, hitPosn, m_Speed * Time.deltaTime);
                    }
                }
            }
            else if (m_Ball.transform.position.x > m_CenterTransform.position.x) // Two conditions is cheap, but won't be if tuning isClose to avoid twitching
            {
                if (Mathf.Abs(hitPosn.z - m_CenterTransform.position.z) < Mathf.Abs(m_RightPaddleTransform.position.z - m_CenterTransform.position.z))
                {
                    // Stop paddle from switching sides when ball is in the middle
                    hitPosn.z = m_RightStartPosn.z;

                    if (Vector3.Distance(m_RightPaddleTransform.position, hitPosn) > 0.5f)
                    {
                        m_RightPaddleTransform.position = Vector3.MoveTowards(m_RightPaddleTransform.position, hitPosn, m_Speed * Time.deltaTime);
                    }
                }
            }
        }
    }
}
