/*
 * Turns a SteamVR controller's trigger into press and release events for one paddle hand, drives
 * its haptic pulses and swaps its active power-up. OnEnable binds the device from a parent tracked
 * object, and until then Update does nothing. Each frame GetInput sets trigger flags, then
 * ProcessInput raises the events, forwards them to ActivePowerUp and clears the flags.
 * SetPowerUpEvent rewires the power-up's events and the default paddles after a short delay, then
 * announces the switch through static events shared by both hands.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

using Valve.VR;

public class HandController : MonoBehaviour
{
    public enum ControllerInfo { Left, Right }

    public delegate void PaddleTriggerPressedDown();

    public event PaddleTriggerPressedDown PaddleTriggerPressedDownEvent;

    public delegate void PaddleTriggerPressedUp();
    public event PaddleTriggerPressedUp PaddleTriggerPressedUpEvent;

    public List<GameObject> DefaultPaddles;
    public GravityGun GravityGunObject;
    public LaserGun LaserGunObject;
    public BigPaddle BigPaddleObject;
    public RocketLauncher RocketLauncherObject;

    private SteamVR_Controller.Device m_Device;
    public SteamVR_Controller.Device Device
    {
        get
        {
            return m_Device;
        }
    }

    private SteamVR_TrackedObject m_TrackedObject;
    private GravityGun m_GravityGun;
    public GravityGun GravityGun
    {
        get
        {
            return m_GravityGun;
        }
    }
    private LaserGun m_LaserGun;
    public LaserGun LaserGun
    {
        get
        {
            return m_LaserGun;
        }
    }

    private float m_Cooldown = 0;

    private AudioSource m_Audio;

    /// <summary>
    /// All four buttons are polled, but only the trigger sets a flag.
    /// </summary>
    EVRButtonId[] buttonIds = { EVRButtonId.k_EButton_ApplicationMenu, EVRButtonId.k_EButton_Grip,
        EVRButtonId.k_EButton_SteamVR_Touchpad, EVRButtonId.k_EButton_SteamVR_Trigger};
    EVRButtonId[] axisIds = { EVRButtonId.k_EButton_SteamVR_Touchpad, EVRButtonId.k_EButton_SteamVR_Trigger };

    private bool m_TriggerPressedDown;
    private bool m_TriggerPressedUp;
    private bool m_PaddleCollision;
    private bool m_Initialized;

    [SerializeField]
    public PaddlePowerUp ActivePowerUp;

    #region Callback handlers
    public delegate void voidswitchPowerUpLeft(PowerUpTypes type);
    /// <summary>
    /// These are static, so they are shared by every hand; which one fires depends on whether the
    /// GameObject's name contains Left.
    /// </summary>
    public static event voidswitchPowerUpLeft leftPaddleSwitched;

    public delegate void voidswitchPowerUpRight(PowerUpTypes type);
    public static event voidswitchPowerUpRight rightPaddleSwitched;

    public delegate void PaddleEnergyCollect(Energy energy);
    public static event PaddleEnergyCollect EnergyCollectedEvent;
    #endregion

    #region Device event handlers
    /// <summary>
    /// Without a SteamVR_TrackedObject above it, the hand stays uninitialized and Update skips all
    /// input. With no power-up assigned, it falls back to the default paddle after the switch
    /// delay.
    /// </summary>
    private void OnEnable()
    {
        SteamVR_TrackedObject trackedObject = GetComponentInParent<SteamVR_TrackedObject>();
        if (trackedObject != null)
        {
            Initialize(trackedObject);
        }

        if (ActivePowerUp == null)
        {
            StartCoroutine(SetPowerUpEvent(PowerUpTypes.NONE));
        }
    }

    private void Initialize(SteamVR_TrackedObject trackedObject)
    {
        m_TrackedObject = trackedObject;
        m_Device = SteamVR_Controller.Input((int)m_TrackedObject.index);
        m_GravityGun = GetComponentInChildren<GravityGun>();
        m_LaserGun = GetComponent<LaserGun>();
        m_Initialized = true;
    }
    #endregion

    private void Update()
    {
        if (!m_Initialized)
        {
            return;
        }

        GetInput();
        ProcessInput();

        if (ActivePowerUp != null)
        {
            ActivePowerUp.Update();
        }
    }

    private void GetInput()
    {
        // The device is looked up again each frame from the tracked object's current index.
        m_Device = SteamVR_Controller.Input((int)m_TrackedObject.index);

        foreach (EVRButtonId ID in buttonIds)
        {
            if (SteamVR_Controller.Input((int)m_TrackedObject.index).GetPressDown(ID))
            {
                if (ID == EVRButtonId.k_EButton_SteamVR_Trigger)
                {
                    m_TriggerPressedDown = true;
                }
            }

            if (SteamVR_Controller.Input((int)m_TrackedObject.index).GetPressUp(ID))
            {
                if (ID == EVRButtonId.k_EButton_SteamVR_Trigger)
                {
                    m_TriggerPressedUp = true;
                }
            }
        }
    }

    /// <summary>
    /// Flags are cleared every frame whether or not they fired, so each press is handled once.
    /// ActivePowerUp hears of a press or release only when the matching event has at least one
    /// subscriber; a press reaches it as TriggerClicked, then TriggerDown.
    /// </summary>
    private void ProcessInput()
    {
        if (m_TriggerPressedDown)
        {
            if (PaddleTriggerPressedDownEvent != null)
            {
                PaddleTriggerPressedDownEvent();

                if (ActivePowerUp != null)
                {
                    ActivePowerUp.TriggerClicked();
                    ActivePowerUp.TriggerDown();
                }
            }
        }
        m_TriggerPressedDown = false;

        if (m_TriggerPressedUp)
        {
            if (PaddleTriggerPressedUpEvent != null)
            {
                PaddleTriggerPressedUpEvent();

                if (ActivePowerUp != null)
                {
                    ActivePowerUp.TriggerUp();
                }
            }
        }
        m_TriggerPressedUp = false;
    }
    
    /// <summary>
    /// A short pulse on a ball hit, skipped until a device is bound.
    /// </summary>
    public void BallHitVibrate()
    {
        if (m_Initialized)
        {
            PulseForDuration(0.025f, 1500);
        }
    }

    private float m_VibrationDuration = 0.1f;
    private ushort m_PulseDuration = 1500;
    /// <summary>
    /// A float.MaxValue duration keeps pulsing until StopVibration or another PulseForDuration
    /// call.
    /// </summary>
    public void StartVibration(ushort strength) {
        PulseForDuration(float.MaxValue, strength);
    }
    public void StopVibration() {
        StopCoroutine("CoPulseForDuration");
    }
    /// <summary>
    /// Replaces any running pulse. The coroutine is started and stopped by name, because
    /// StopCoroutine with a string stops only coroutines started with that string. The second value
    /// is the per-frame pulse length given to TriggerHapticPulse, which SteamVR takes in
    /// microseconds.
    /// </summary>
    public void PulseForDuration(float vibrationDuration, ushort pulseDuration) {
        StopCoroutine("CoPulseForDuration");

        m_VibrationDuration = vibrationDuration;
        m_PulseDuration = pulseDuration;

        StartCoroutine("CoPulseForDuration");
    }
    /// <summary>
    /// Pulses once per frame until elapsed passes the duration. Example: 0.025 s at 90 frames a
    /// second pulses at about 0, 0.011 and 0.022 s, three times in all.
    /// </summary>
    IEnumerator CoPulseForDuration() {
        float elapsed = 0f;
        while (elapsed <= m_VibrationDuration) {
            m_Device.TriggerHapticPulse(m_PulseDuration);
            elapsed += Time.deltaTime;
            yield return null;
        }
    }


    /// <summary>
    /// Waits for the out animation, then shows the object for the current power-up type.
    /// ActivePowerUp must be set, and NONE shows nothing.
    /// </summary>
    public IEnumerator SwitchPaddle()
    {
        yield return StartCoroutine(AnimateOutAndHide());

        switch (ActivePowerUp.Type)
        {
            case PowerUpTypes.BigPaddle:
                BigPaddleObject.gameObject.SetActive(true);
                break;
            case PowerUpTypes.LaserGun:
                LaserGunObject.gameObject.SetActive(true);
                break;
            case PowerUpTypes.GravityGun:
                GravityGunObject.gameObject.SetActive(true);
                break;
            case PowerUpTypes.Rocket:
                RocketLauncherObject.gameObject.SetActive(true);
                break;
        }
    }

    const string IN_ANIM = "in";
    const string OUT_ANIM = "out";

    private IEnumerator AnimateIn()
    {
        CollidersAndChildren(true);
        yield return StartCoroutine(PlayAnimation(IN_ANIM));
    }

    public IEnumerator AnimateOutAndHide()
    {
        yield return StartCoroutine(PlayAnimation(OUT_ANIM));
        CollidersAndChildren(false);
    }

    /// <summary>
    /// Waits for the clip's length, so a caller that yields on it continues once the animation has
    /// had time to play.
    /// </summary>
    private IEnumerator PlayAnimation(string anim)
    {
        GetComponent<Animation>().Play(anim);
        yield return new WaitForSeconds(GetComponent<Animation>()[anim].length);
    }

    private void CollidersAndChildren(bool enable)
    {

        foreach (Transform child in transform)
        {
        }
    }

    #region Collisions
    private const float COOLDOWN = 0.1f;
    void OnCollisionEnter(Collision c)
    {
        BallVelocity bv = c.gameObject.GetComponent<BallVelocity>();
        if (bv != null)
        {
            m_Cooldown = COOLDOWN;
            BallHitVibrate();
        }
    }

    /// <summary>
    /// Paddle-to-paddle contact starts a continuous strong vibration only once: m_PaddleCollision
    /// stops repeated entries from restarting it, and OnTriggerExit ends it. That contact returns
    /// before the Energy check.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        PaddleVelocity pv = other.gameObject.GetComponent<PaddleVelocity>();
        if (pv != null && !m_PaddleCollision)
        {
            m_PaddleCollision = true;
            StartVibration(3999);
            return;
        }

        Energy e = other.gameObject.GetComponent<Energy>();
        if (e != null)
        {
            EnergyCollectedEvent(e);
        }
    }

    void OnTriggerExit(Collider other)
    {
        PaddleVelocity pv = other.gameObject.GetComponent<PaddleVelocity>();
        if (pv != null)
        {
            m_PaddleCollision = false;
            StopVibration();
        }
    }
    #endregion

    /// <summary>
    /// Waits COOLDOWN seconds, then detaches and deactivates the old power-up before wiring the new
    /// one, so the old one's events no longer reach this hand. Only BigPaddle gets
    /// outOfEnergyEvent, which leads back here with NONE.
    /// </summary>
    public IEnumerator SetPowerUpEvent(PowerUpTypes type)
    {
        yield return new WaitForSeconds(COOLDOWN);

        if (ActivePowerUp != null)
        {
            ActivePowerUp.energyUsedEvent -= EnergyUsed;
            ActivePowerUp.outOfEnergyEvent -= BigPaddleOutOfEnergy;
            ActivePowerUp.OnDeactivate();
            ActivePowerUp.onDeactivateEvent -= PowerUpDeactivate;
        }

        Debug.Log("Deactiveating paddles " + type);

        switch (type)
        {
            case PowerUpTypes.BigPaddle:
                ActivePowerUp = BigPaddleObject;
                ActivePowerUp.outOfEnergyEvent += BigPaddleOutOfEnergy;
                break;
            case PowerUpTypes.LaserGun:
                ActivePowerUp = LaserGunObject;
                break;
            case PowerUpTypes.GravityGun:
                ActivePowerUp = GravityGunObject;
                break;
            case PowerUpTypes.Rocket:
                ActivePowerUp = RocketLauncherObject;
                break;
            // Shows the default paddle for the chosen player. IDs count from 1, so with no stored
            // choice player 1 gets DefaultPaddles[0]. Default paddles are hidden only when a
            // power-up is chosen.
            case PowerUpTypes.NONE:
                ActivePowerUp = null;

                int playerID;
                if(Datastore.Has("chosen_playerID"))
                {
                    playerID = Datastore.Get<int>("chosen_playerID");
                }
                else
                {
                    playerID = 1;
                }

                DefaultPaddles[playerID-1].SetActive(true);

                Singleton<AudioManager>.I.PlaySFX("Audio/Sfx/DorreZa/CP_SFX_PaddleInit_02");
                break;
        }

        if (ActivePowerUp != null)
        {
            ActivePowerUp.gameObject.SetActive(true);
            ActivePowerUp.energyUsedEvent += EnergyUsed;
            ActivePowerUp.onDeactivateEvent += PowerUpDeactivate;

            // The hand passed on depends on whether the GameObject's name contains Left.
            ActivePowerUp.OnActivate(0, null, gameObject.name.Contains("Left") ? Hand_Vive.LEFT : Hand_Vive.RIGHT);

            foreach(GameObject go in DefaultPaddles)
            {
                go.gameObject.SetActive(false);
            }

            Singleton<AudioManager>.I.PlaySFX("Audio/Sfx/DorreZa/CP_SFX_PaddleInit_03");
        }

        if (gameObject.name.Contains("Left"))
        {
            if (leftPaddleSwitched != null)
            {
                leftPaddleSwitched(type);
            }
        }
        else
        {
            if (rightPaddleSwitched != null)
            {
                rightPaddleSwitched(type);
            }
        }
    }

    private void EnergyUsed()
    {

    }

    private void PowerUpDeactivate()
    {

    }

    private void BigPaddleOutOfEnergy()
    {
        StartCoroutine(SetPowerUpEvent(PowerUpTypes.NONE));
    }

    private void GravityGunOutOfEnergy()
    {
        ActivePowerUp.TriggerUp();
    }
}
