/*
 * Relays paddle trigger presses and power-up deactivation for the endless arcade mode. On enable
 * it looks up the scene's PlayerController and subscribes to the down and up trigger events of
 * both paddles, and OnDestroy removes those same four subscriptions. SetRightPaddlePowerUpEvent or
 * SetLeftPaddlePowerUpEvent must be called after a power-up has been assigned to that paddle,
 * since each reads ActivePowerUp. When that power-up raises its deactivate event, the matching
 * handler clears it and starts the paddle's SwitchPaddle coroutine on this component.
 */
using UnityEngine;

public class ArcadeEventHandlerEndless : MonoBehaviour
{
    /// <summary>
    /// Set on each enable, so it refers to the most recently enabled handler.
    /// </summary>
    public static ArcadeEventHandlerEndless Instance;

    private PlayerController m_PC;

    void OnEnable()
    {
        Instance = this;

        // Assumes a PlayerController is present in the scene when this is enabled; the paddles are
        // fetched through it on every use rather than cached.
        m_PC = Object.FindObjectOfType<PlayerController>();
        m_PC.GetLeftPaddle().PaddleTriggerPressedDownEvent += LeftTriggerPressedDownHandler;
        m_PC.GetLeftPaddle().PaddleTriggerPressedUpEvent += LeftTriggerPressedUpHandler;

        m_PC.GetRightPaddle().PaddleTriggerPressedDownEvent += RightTriggerPressedDownHandler;
        m_PC.GetRightPaddle().PaddleTriggerPressedUpEvent += RightTriggerPressedUpHandler;
    }

    void LeftTriggerPressedDownHandler()
    {
        if (Singleton<ArcadeModeEndless>.I.InGame())
        {
        }
    }

    void RightTriggerPressedDownHandler()
    {
        if (Singleton<ArcadeModeEndless>.I.InGame())
        {
        }
    }

    void LeftTriggerPressedUpHandler()
    {
        if (Singleton<ArcadeModeEndless>.I.InGame())
        {
        }
    }
    
    void RightTriggerPressedUpHandler()
    {
        if (Singleton<ArcadeModeEndless>.I.InGame())
        {
        }
    }

    private void RightPowerUpDeactivate()
    {
        // Unsubscribes before clearing the reference, so the handler runs once per subscription
        // and ActivePowerUp is still non-null when its event is accessed.
        m_PC.GetRightPaddle().ActivePowerUp.onDeactivateEvent -= RightPowerUpDeactivate;
        m_PC.GetRightPaddle().ActivePowerUp = null;
        StartCoroutine(m_PC.GetRightPaddle().SwitchPaddle());
    }

    private void LeftPowerUpDeactivate()
    {
        m_PC.GetLeftPaddle().ActivePowerUp.onDeactivateEvent -= LeftPowerUpDeactivate;
        m_PC.GetLeftPaddle().ActivePowerUp = null;
        StartCoroutine(m_PC.GetLeftPaddle().SwitchPaddle());
    }

    public void SetRightPaddlePowerUpEvent()
    {
        m_PC.GetRightPaddle().ActivePowerUp.onDeactivateEvent += RightPowerUpDeactivate;
    }

    public void SetLeftPaddlePowerUpEvent()
    {
        m_PC.GetLeftPaddle().ActivePowerUp.onDeactivateEvent += LeftPowerUpDeactivate;
    }

    public void EnergyIncrease()
    {
    }

    public void EnergyDecrease()
    {
    }

    //---------------------------------------------------------------------------
    // Remove the event handlers so they are not called after this object 
    // has been destroyed.
    //---------------------------------------------------------------------------
    void OnDestroy()
    {
        m_PC.GetLeftPaddle().PaddleTriggerPressedDownEvent -= LeftTriggerPressedDownHandler;
        m_PC.GetLeftPaddle().PaddleTriggerPressedUpEvent -= LeftTriggerPressedUpHandler;
        m_PC.GetRightPaddle().PaddleTriggerPressedDownEvent -= RightTriggerPressedDownHandler;
        m_PC.GetRightPaddle().PaddleTriggerPressedUpEvent -= RightTriggerPressedUpHandler;
    }
}
