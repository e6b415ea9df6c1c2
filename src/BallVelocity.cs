/*
 * Moves a ball each physics step by adding its Velocity to its position, keeping speed between 20
 * and 60 and forward z speed at least 20 unless MinVelocityOverride is set. Collisions change
 * Velocity: walls slow it by 0.8 and reflect it, and paddle hits play a random sound and send it
 * along the paddle's motion or its hitting normal, with a one second cooldown between paddle hits.
 * An owner set through ForceChangeDirection pulls the ball toward it and suspends the clamping,
 * the distance reset and the trail switching. A normal or fast trail object is shown depending on
 * speed.
 */
using UnityEngine;

public class BallVelocity : MonoBehaviour
{
    /// <summary>
    /// Within this distance of an owner, ForceChangeDirection puts the ball on the owner instead of
    /// steering it.
    /// </summary>
    public const float CATCH_DISTANCE = 1.0f;
    private const float PADDLE_BUNT_MOD = 1f;
    /// <summary>
    /// Applied twice in a paddle hit, so the added speed is scaled by 100.
    /// </summary>
    private const float PADDLE_HIT_MOD = 10.0f;
    private const float FAST_VEL = 40.0f;
    private const float MAX_VEL = 60.0f;
    private const float MIN_VEL = 20.0f;
    private const float MIN_FORWARD_VEL = 20.0f;
    /// <summary>
    /// Moving farther than this from the start position triggers Reset in FixedUpdate.
    /// </summary>
    private const float MAX_ORIGIN_DISTANCE = 80.0f;
    private const float COOLDOWN = 1.0f;

    /// <summary>
    /// Static, so it counts each ball that has awoken across all instances.
    /// </summary>
    public static int BallCount = 0;

    public Vector3 StartVelocity;
    public Vector3 Velocity { get; set; }
    Vector3 m_Previous;

    [SerializeField]
    GameObject m_NormalTrail = null;
    [SerializeField]
    GameObject m_FastTrail = null;

    BallState m_CurrentState;

    Vector3 m_StartPosition;
    Transform m_Owner = null;

    /// <summary>
    /// Turns off both the speed clamps and the forward z floor.
    /// </summary>
    public bool MinVelocityOverride = false;
    public bool MaxDistanceOverride = false;

    /// <summary>
    /// Counts down each physics step from 0, so a paddle hit registers only once a step has taken
    /// it below zero.
    /// </summary>
    float m_Cooldown;

    void Awake()
    {
        m_Owner = null;

        UpdateBallState(BallState.NORMAL);

        BallCount++;
    }

    void Start()
    {
        // These are captured in Start, so StartVelocity set after Awake still takes effect, and
        // Reset returns the ball to these values.
        Velocity = StartVelocity;
        m_StartPosition = transform.position;
    }

    void FixedUpdate()
    {
        // Movement comes before the owner check, so an owned ball still travels along the Velocity
        // aimed by ForceChangeDirection.
        transform.position += (Velocity * Time.fixedDeltaTime);

        m_Cooldown -= Time.fixedDeltaTime;

        // While the ball is owned, clamping, the distance reset and the trail update are skipped,
        // which keeps the slower pull speed (default 10).
        if (m_Owner != null)
            return;

        if (!MinVelocityOverride)
        {
            // Scaling the normalized vector keeps the direction, and a zero Velocity stays zero
            // because its normalized form is zero.
            if (Velocity.magnitude > MAX_VEL)
            {
                Velocity = Velocity.normalized * MAX_VEL;
            }
            else if (Velocity.magnitude < MIN_VEL)
            {
                Velocity = Velocity.normalized * MIN_VEL;
            }

            // This runs after the magnitude clamp, so it can leave the speed above MAX_VEL:
            // (59,0,5) becomes (59,0,20), about 62. A z of exactly 0 becomes -20.
            if (Mathf.Abs(Velocity.z) < MIN_FORWARD_VEL)
            {
                Vector3 dir = Velocity;
                dir.z = Velocity.z > 0 ? MIN_FORWARD_VEL : -MIN_FORWARD_VEL;
                Velocity = dir;
            }
        }

        if(!MaxDistanceOverride && Vector3.Distance(m_StartPosition, transform.position) > MAX_ORIGIN_DISTANCE)
        {
            Reset();
        }

        // Above 40 the fast trail shows, otherwise the normal one.
        if (Velocity.magnitude > FAST_VEL)
        {
            UpdateBallState(BallState.FAST);
        }
        else
        {
            UpdateBallState(BallState.NORMAL);
        }
    }
    /// <summary>
    /// Multiplies the whole vector, so values below 1 slow the ball. The next step clamps the
    /// result again unless overridden.
    /// </summary>
    public void SpeedBoost(float speed)
    {
        Velocity *= speed;
    }

    public void Reset()
    {
        transform.position = m_StartPosition;
        Velocity = StartVelocity;
    }

    /// <summary>
    /// Only the first contact is read. Objects without PaddleVelocity count as walls and bounce at
    /// any time, while paddle hits are ignored until the cooldown has passed.
    /// </summary>
    void OnCollisionEnter(Collision c)
    {
        PaddleVelocity paddle = c.gameObject.GetComponent<PaddleVelocity>();

        ContactPoint contact = c.contacts[0];

        if (paddle == null)
        {
            WallHit(contact.normal);
        }
        else
        {
            if (m_Cooldown < 0)
            {
                m_Cooldown = COOLDOWN;

                //Sound FX
                int rand = UnityEngine.Random.Range(1, 7);
                // Integer Random.Range excludes its upper bound, so rand is 1 to 6 and picks one
                // of six hit clips.
                switch (rand)
                {
                    case 1:
                        Singleton<AudioManager>.I.PlaySFX("Audio/Sfx/DorreZa/CP_SFX_PaddleHit_A_01");
                        break;
                    case 2:
                        Singleton<AudioManager>.I.PlaySFX("Audio/Sfx/DorreZa/CP_SFX_PaddleHit_A_02");
                        break;
                    case 3:
                        Singleton<AudioManager>.I.PlaySFX("Audio/Sfx/DorreZa/CP_SFX_PaddleHit_A_03");
                        break;
                    case 4:
                        Singleton<AudioManager>.I.PlaySFX("Audio/Sfx/DorreZa/CP_SFX_PaddleHit_A_04");
                        break;
                    case 5:
                        Singleton<AudioManager>.I.PlaySFX("Audio/Sfx/DorreZa/CP_SFX_PaddleHit_A_05");
                        break;
                    case 6:
                        Singleton<AudioManager>.I.PlaySFX("Audio/Sfx/DorreZa/CP_SFX_PaddleHit_A_06");
                        break;
                    default:
                        break;
                }

                // A paddle slower than 0.06 counts as still. The ball keeps its speed and takes
                // the hitting normal, flipped so its z opposes the ball's z travel: ball z -5 and
                // normal z -1 give -normal with z +1.
                if (paddle.Velocity.magnitude < 0.06f)
                {
                    Vector3 dir = ((Velocity.z < 0) == (-paddle.HittingNormal.z > 0)) ? -paddle.HittingNormal : paddle.HittingNormal;
                    AddForce(dir, 0);
                }
                else
                {
                    // Otherwise the ball follows the paddle's motion with (1 + paddle speed) * 100
                    // added to its speed. A paddle speed of 0.5 adds 150, which the next step
                    // clamps to 60.
                    AddForce(paddle.Velocity.normalized, (1+paddle.Velocity.magnitude) * PADDLE_HIT_MOD * PADDLE_HIT_MOD);
                }
            }
        }
    }

    void OnCollisionStay(Collision c)
    {
        ContactPoint contact = c.contacts[0];

        Vector3 normal = contact.normal;

        // Reflecting about the reversed direction of travel reverses Velocity exactly; a zero
        // Velocity stays zero.
        if(c.contacts.Length > 1)
        {
            normal = -Velocity.normalized;
            PaddleNormalHit(normal);
        }
    }

    void PaddleNormalHit(Vector3 normal)
    {
        Velocity = Vector3.Reflect(Velocity, normal);
    }

    /// <summary>
    /// Slows before reflecting: (0,0,30) against normal (0,0,-1) becomes (0,0,-24).
    /// </summary>
    void WallHit(Vector3 normal)
    {
        SpeedBoost(0.8f);
        Velocity = Vector3.Reflect(Velocity, normal);
    }

    /// <summary>
    /// The old direction is dropped and the current speed plus forceMag is kept; a zero dir gives
    /// zero Velocity.
    /// </summary>
    public void AddForce(Vector3 dir, float forceMag = 0)
    {
        Velocity = (dir.normalized * (Velocity.magnitude + forceMag));
    }

    /// <summary>
    /// Passing null releases the ball back to normal clamping. Velocity is aimed at the owner's
    /// position at call time only.
    /// </summary>
    public void ForceChangeDirection(Transform owner, float speed = 10)
    {
        m_Owner = owner;

        if(m_Owner == null)
        {
            return;
        }

        if (Vector3.Distance(m_Owner.position, transform.position) < CATCH_DISTANCE)
        {
            transform.position = owner.transform.position;
        }
        else
        {
            Velocity = (m_Owner.position - transform.position).normalized * speed;
        }
    }

    /// <summary>
    /// The early return toggles trails only on a change. The state is recorded even when a trail is
    /// missing, so trails assigned later wait for the next change.
    /// </summary>
    private void UpdateBallState(BallState state)
    {
        if(m_CurrentState == state)
        {
            return;
        }

        m_CurrentState = state;

        if(!m_NormalTrail || !m_FastTrail)
        {
            return;
        }

        switch (m_CurrentState)
        {
            case BallState.NORMAL:
                m_NormalTrail.SetActive(true);
                m_FastTrail.SetActive(false);
                break;
            case BallState.FAST:
                m_NormalTrail.SetActive(false);
                m_FastTrail.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Unless the ball is owned or MinVelocityOverride is set, the next FixedUpdate's forward floor
    /// gives it z = -20.
    /// </summary>
    public void FreezeBall()
    {
        Velocity = Vector3.zero;
    }
}
