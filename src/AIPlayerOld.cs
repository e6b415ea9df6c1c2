using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Same blocking logic as AIPlayer, but takes its transforms from a PlayerControllerNet after the
/// centre object is found.
/// </summary>
public class AIPlayerOld : MonoBehaviour
{
    private const bool BUNT = true;

    private PlayerControllerNet m_PlayerControllerNet;
    private BallVelocityNet m_Ball;
    private Transform m_HeadTransform;
    private Transform m_LeftPaddleTransform;
    private Transform m_RightPaddleTransform;
    private Transform m_CenterTransform;
    private Vector3 m_LeftStartPosn;
    private Vector3 m_RightStartPosn;
    private float m_Speed = 15f;

    /// <summary>
    /// The controller's camera and hand controllers are read only after the centre exists, so they
    /// must be set up by then.
    /// </summary>
    public void Initialize(PlayerControllerNet playerControllerNet)
    {
        m_PlayerControllerNet = playerControllerNet;
        StartCoroutine(WaitAndInitialize());
    }

    IEnumerator WaitAndInitialize()
    {
        // Look at the center of the table (server will spawn a GameObject with this tag)
        while (m_CenterTransform == null)
        {
            GameObject center = GameObject.FindGameObjectWithTag("Center");
            m_CenterTransform = center != null ? center.transform : null;
            yield return null;
        }

        // Get all transforms
        m_HeadTransform = m_PlayerControllerNet.Camera.transform;
        m_LeftPaddleTransform = m_PlayerControllerNet.GetLeftController().transform;
        m_RightPaddleTransform = m_PlayerControllerNet.GetRightController().transform;

        // Move head up to be positioned like an eyeball
        m_HeadTransform.localPosition = new Vector3(m_HeadTransform.localPosition.x, m_HeadTransform.localPosition.y + 1.5f, m_HeadTransform.localPosition.z);
        m_HeadTransform.LookAt(m_CenterTransform);

        // Set paddle positions to overlap the player's and lift slightly
        m_LeftPaddleTransform.localPosition = new Vector3(m_LeftPaddleTransform.localPosition.x - 0.5f, m_LeftPaddleTransform.localPosition.y + 1f, m_LeftPaddleTransform.localPosition.z);

        // Point paddles to floor and face outwards
        m_LeftPaddleTransform.LookAt(m_CenterTransform);
        m_LeftPaddleTransform.eulerAngles = new Vector3(-90, m_LeftPaddleTransform.eulerAngles.y, -0);

        m_RightPaddleTransform.localPosition = new Vector3(m_RightPaddleTransform.localPosition.x + 0.5f, m_RightPaddleTransform.localPosition.y + 1f, m_RightPaddleTransform.localPosition.z);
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

            if (m_Ball.transform.position.x <= m_CenterTransform.position.x)
            {
                if (Mathf.Abs(hitPosn.z - m_CenterTransform.position.z) < Mathf.Abs(m_LeftPaddleTransform.position.z - m_CenterTransform.position.z))
                {
                    // Stop paddle from switching sides when ball is in the middle
                    if (Mathf.Abs(hitPosn.z - m_LeftPaddleTransform.position.z) > 2.0f)
                    {
                        hitPosn.z = m_LeftStartPosn.z;
                    }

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
                // Chases only when the ball is nearer the centre in z than this paddle is.
                if (Mathf.Abs(hitPosn.z - m_CenterTransform.position.z) < Mathf.Abs(m_LeftPaddleTransform.position.z - m_CenterTransform.position.z))
                {
                    hitPosn.z = m_LeftStartPosn.z;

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
