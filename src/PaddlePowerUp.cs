using UnityEngine;

/// <summary>
/// Base of the paddle power-ups. HandController shows one, activates it, forwards its trigger
/// presses and calls Update on it. Subclasses set Type and UseAmount in OnEnable; UseAmount is
/// the cost of one shot, or the drain per second for power-ups that drain energy.
/// </summary>
public class PaddlePowerUp : MonoBehaviour
{
    public delegate void PowerUpEvent();
    public event PowerUpEvent energyUsedEvent;
    public event PowerUpEvent outOfEnergyEvent;
    public event PowerUpEvent onDeactivateEvent;

    public PowerUpTypes Type = PowerUpTypes.NONE;
    public float UseAmount;

    protected Hand_Vive m_Hand;
    private float m_EndTime;
    private bool m_OutOfEnergy;

    public virtual void OnEnable()
    {
        m_OutOfEnergy = false;
    }

    /// <summary>
    /// A duration above 0 removes the power-up once that many seconds have passed.
    /// </summary>
    public virtual void OnActivate(float PowerUpDuration = 0, Transform objTransform = null, Hand_Vive vHand = default(Hand_Vive))
    {
        m_Hand = vHand;
        m_EndTime = PowerUpDuration > 0 ? Time.time + PowerUpDuration : 0;
    }

    /// <summary>
    /// Hides the power-up's object; HandController shows the next paddle.
    /// </summary>
    public virtual void OnDeactivate()
    {
        m_EndTime = 0;
        gameObject.SetActive(false);
        if (onDeactivateEvent != null)
        {
            onDeactivateEvent();
        }
    }

    /// <summary>
    /// Returns the owning paddle to its default paddle, after HandController's short cooldown.
    /// </summary>
    public void RemovePowerUp()
    {
        m_EndTime = 0;
        HandController hand = GetComponentInParent<HandController>();
        hand.StartCoroutine(hand.SetPowerUpEvent(PowerUpTypes.NONE));
    }

    /// <summary>
    /// Time.time is used for the end, because both Unity and HandController call this each frame.
    /// outOfEnergyEvent fires once each time the energy reaches 0.
    /// </summary>
    public virtual void Update()
    {
        if (m_EndTime > 0 && Time.time >= m_EndTime)
        {
            RemovePowerUp();
        }

        bool empty = Singleton<EnergyController>.I.m_CurrentEnergy <= 0;
        if (empty && !m_OutOfEnergy && outOfEnergyEvent != null)
        {
            outOfEnergyEvent();
        }
        m_OutOfEnergy = empty;
    }

    public virtual void TriggerClicked()
    {
    }

    public virtual void TriggerDown()
    {
    }

    public virtual void TriggerUp()
    {
    }

    /// <summary>
    /// Spends one UseAmount of energy; callers check first that there is enough.
    /// </summary>
    protected void UseEnergy()
    {
        Singleton<EnergyController>.I.Use(UseAmount);
        if (energyUsedEvent != null)
        {
            energyUsedEvent();
        }
    }

    /// <summary>
    /// Starts or stops draining UseAmount energy per second for this hand.
    /// </summary>
    protected void Drain(bool isDrain)
    {
        Singleton<EnergyController>.I.Drain(isDrain, m_Hand, isDrain ? UseAmount : 0);
        if (isDrain && energyUsedEvent != null)
        {
            energyUsedEvent();
        }
    }
}
