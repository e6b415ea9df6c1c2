using UnityEngine;

/// <summary>
/// A rocket held by RocketLauncher until Fire. A fired rocket flies along its forward axis and
/// explodes on the first block it hits, breaking every block within EXPLOSION_RADIUS.
/// </summary>
public class Rocket : MonoBehaviour
{
    private const float EXPLOSION_RADIUS = 5;
    private const float MAX_DISTANCE = 100;

    // Used once fired; the pause menu sets it to 0 and back.
    public float CurrentSpeed = 30;

    private bool m_Fired;
    private Vector3 m_StartPosition;

    /// <summary>
    /// The rocket leaves the launcher's hierarchy so it no longer follows the paddle.
    /// </summary>
    public void Fire()
    {
        m_Fired = true;
        transform.SetParent(null);
        m_StartPosition = transform.position;
    }

    private void FixedUpdate()
    {
        if (!m_Fired)
        {
            return;
        }

        transform.position += transform.forward * CurrentSpeed * Time.fixedDeltaTime;

        if (Vector3.Distance(m_StartPosition, transform.position) > MAX_DISTANCE)
        {
            Destroy(gameObject);
        }
    }

    private void OnCollisionEnter(Collision c)
    {
        Block block = c.gameObject.GetComponent<Block>();
        if (m_Fired && block != null)
        {
            Explode(block);
        }
    }

    /// <summary>
    /// The block hit breaks even when its centre is outside the radius; HitByExplosion breaks each
    /// block once.
    /// </summary>
    private void Explode(Block hitBlock)
    {
        hitBlock.HitByExplosion();
        foreach (Block block in FindObjectsOfType<Block>())
        {
            if (Vector3.Distance(block.transform.position, transform.position) <= EXPLOSION_RADIUS)
            {
                block.HitByExplosion();
            }
        }
        Destroy(gameObject);
    }
}
