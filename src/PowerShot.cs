/*
 * Gives an object a timed push. DoShot fires once the cooldown has run out: it shows the charge
 * effect, plays the shot sound and restarts both timers. Update counts the timers down and derives
 * isReady and isShooting from them. While isShooting is set, OnTriggerStay pushes each body inside
 * the trigger along the object's forward axis. With the defaults, a shot pushes for 0.2 seconds
 * and the next one can fire 5 seconds after it.
 */
using UnityEngine;

[RequireComponent(typeof(Collider), typeof(AudioSource))]
public class PowerShot : MonoBehaviour {
    [SerializeField] private GameObject m_ChargeEffect;
    [SerializeField] private GameObject m_ShotEffect;
    [SerializeField] private GameObject m_Hologram;
    [SerializeField] private float m_ShotForce = 10f;
    [SerializeField] private float m_ShotDuration = 0.2f;
    [SerializeField] private float m_CooldownTime = 5f;
    [SerializeField] private AudioClip m_ShotSFX;

    private Collider m_Collider;
    private AudioSource m_AudioSource;
    private float shotTimer;
    private float cooldownTimer;
    private bool isReady;
    private bool isShooting;


    void Awake()
    {
        m_AudioSource = GetComponent<AudioSource>();
        m_Collider = GetComponent<Collider>();
       
        if (!m_AudioSource)
        {
            Debug.LogWarning("No audiosource attaced to the power shot.");
        }
        if (!m_Collider)
        {
            Debug.LogWarning("No collider attaced to the power shot.");
        }

        // Starting with the full cooldown means the first shot can only fire m_CooldownTime
        // seconds after Awake, which is 5 by default.
        cooldownTimer = m_CooldownTime;
    }


    void Update()
    {
        UpdateTimers();
    }

    public void DoShot(bool _doShot)
    {
        if (_doShot && isReady && !isShooting)
        {
            if (m_ChargeEffect != null)
            {
                m_ChargeEffect.SetActive(true);
            }

            if(m_AudioSource && !m_AudioSource.isPlaying) {
                m_AudioSource.clip = m_ShotSFX;
                m_AudioSource.Play();
            }
            cooldownTimer = m_CooldownTime;
            shotTimer = m_ShotDuration;
          
            isReady = false;
            isShooting = true;
        }
        else
        {
            // Any call that doesn't fire hides the charge effect and stops whatever the audio
            // source is playing. This includes a call with true during the cooldown or in the
            // middle of a shot.
            if (m_ChargeEffect != null && m_ChargeEffect.activeInHierarchy)
            {
                m_ChargeEffect.SetActive(false);
            }
            if (m_AudioSource && m_AudioSource.isPlaying) {
                GetComponent<AudioSource>().Stop();
            }
        }

    }

    void UpdateTimers()
    {
        // Each timer counts down only while it is non-negative, so it rests just below zero until
        // it is reset.
        if (cooldownTimer >= 0)
        {
            cooldownTimer -= Time.deltaTime;
        }
        if (shotTimer >= 0)
        {
            shotTimer -= Time.deltaTime;
        }
        // Ready once the cooldown has run out; a shot pushes bodies until its duration has.
        isReady = cooldownTimer < 0;
        isShooting = shotTimer >= 0;

    }

    void OnTriggerStay(Collider other)
    {
        if (isShooting)
        {
            // The push uses the default force mode and is applied on every physics step that the
            // body stays inside the trigger during a shot.
            other.GetComponent<Rigidbody>().AddForce(transform.forward * m_ShotForce);
        }
    }
}
