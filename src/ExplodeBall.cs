/*
 * Handles one mini game ball. Touching a Paddle layer object reports a score and marks the ball
 * hit, and touching Level or Pod, or travelling over 100 units from its spawn, blows it up.
 * Explode plays a sound, spawns an effect from Resources, reports a miss unless the ball was hit,
 * then destroys the ball.
 */
using UnityEngine;

public class ExplodeBall : MonoBehaviour
{
    const float MAX_DISTANCE = 100;

    bool m_Hit;

    Vector3 m_StartPosn;

    // Use this for initialization
    void Awake()
    {
        m_StartPosn = transform.position;
    }
	
	// Update is called once per frame
	void Update ()
    {
        if (Vector3.Distance(transform.position, m_StartPosn) > MAX_DISTANCE)
        {
            Explode();
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.layer == LayerMask.NameToLayer("Paddle"))
        {
            FindObjectOfType<MiniGameManager>().Scored();
            m_Hit = true;
        }
        if (collision.gameObject.layer == LayerMask.NameToLayer("Level") ||
            collision.gameObject.layer == LayerMask.NameToLayer("Pod"))
        {
            Explode();
        }
    }

    void Explode()
    {
        Singleton<AudioManager>.I.PlaySFX("Audio/Sfx/DorreZa/CP_SFX_BlockExplode_01");
        Instantiate<GameObject>(Resources.Load<GameObject>("InGame/boxbreak_explosion_effect"), transform.position, Quaternion.identity);

        if (!m_Hit)
        {
            FindObjectOfType<MiniGameManager>().Missed();
        }

        Destroy(gameObject);
    }
}
