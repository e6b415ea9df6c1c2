using System.Collections;
using UnityEngine;

/// <summary>
/// Lobby mini-game cannon: TurnOn brings it in, and each CoFire the MiniGameManager starts shoots
/// one ball at the target.
/// </summary>
public class BallShooter_MiniGame : MonoBehaviour
{
    private const float SPEED = 20f;

    private const string CANNONANIM_IN = "in";
    private const string CANNONANIM_SHOOT = "shoot";

    private const float CANNONANIM_SHOOT_D = .3f;

    [SerializeField]
    private GameObject m_Ball;
    [SerializeField]
    private Transform m_Target;
    [SerializeField]
    private Transform m_CannonRotate;

    private Animation m_Animation;

    private void Awake()
    {
        m_Animation = GetComponent<Animation>();
    }

    /// <summary>
    /// The cannon comes in after the given delay, so cannons can be staggered.
    /// </summary>
    public void TurnOn(float delay)
    {
        StartCoroutine(CoTurnOn(delay));
    }

    private IEnumerator CoTurnOn(float delay)
    {
        yield return new WaitForSeconds(delay);
        Singleton<AudioManager>.I.PlaySFX("Audio/Sfx/DorreZa/CP_SFX_CannonIn");
        m_Animation.Play(CANNONANIM_IN);
    }

    /// <summary>
    /// Run by the caller, so it goes on after this cannon is switched off; a cannon switched off
    /// mid-shot does not fire.
    /// </summary>
    public IEnumerator CoFire()
    {
        m_CannonRotate.LookAt(m_Target);
        // Same -90 degree yaw as the other cannons, so the barrel faces the target.
        m_CannonRotate.rotation *= Quaternion.Euler(0f, -90f, 0f);
        m_Animation.Play(CANNONANIM_SHOOT);

        yield return new WaitForSeconds(CANNONANIM_SHOOT_D);

        if (!gameObject.activeInHierarchy)
        {
            yield break;
        }

        GameObject ball = Instantiate(m_Ball, m_CannonRotate.position, Quaternion.identity);
        ball.GetComponent<BallVelocity>().StartVelocity = (m_Target.position - m_CannonRotate.position).normalized * SPEED;

        Singleton<AudioManager>.I.PlaySFX("Audio/Sfx/DorreZa/CP_SFX_CannonShoot_01");
    }
}
