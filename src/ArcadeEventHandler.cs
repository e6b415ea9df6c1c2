/*
 * Subscribes, while enabled, to trigger press and release events on both paddles of the scene's
 * PlayerController and routes them to four handlers gated on whether an arcade wave is playing. It
 * also lets callers attach a paddle's power-up deactivation event, so that when the power-up
 * deactivates the handler unhooks itself and clears that paddle's ActivePowerUp.
 */
using UnityEngine;

public class ArcadeEventHandler : MonoBehaviour {
	PlayerController m_PC;

	/// <summary>
	/// Set in OnEnable, so the handler enabled most recently is the one reachable here.
	/// </summary>
	public static ArcadeEventHandler Instance;

	/// <summary>
	/// Removes exactly the handler references added in OnEnable, through the PlayerController found
	/// there.
	/// </summary>
	void OnDestroy() {
		m_PC.GetLeftPaddle().PaddleTriggerPressedDownEvent 	-= LeftTriggerPressedDownHandler;
		m_PC.GetLeftPaddle().PaddleTriggerPressedUpEvent 	-= LeftTriggerPressedUpHandler;
		m_PC.GetRightPaddle().PaddleTriggerPressedDownEvent	-= RightTriggerPressedDownHandler;
		m_PC.GetRightPaddle().PaddleTriggerPressedUpEvent 	-= RightTriggerPressedUpHandler;
	}

	void OnEnable() {
		Instance = this;
		// Takes the first PlayerController in the scene; its paddles must already exist when this
		// component is enabled.
		m_PC = GameObject.FindObjectOfType<PlayerController>();
		m_PC.GetLeftPaddle().PaddleTriggerPressedDownEvent 		+= LeftTriggerPressedDownHandler;
		m_PC.GetLeftPaddle().PaddleTriggerPressedUpEvent 		+= LeftTriggerPressedUpHandler;
		m_PC.GetRightPaddle().PaddleTriggerPressedDownEvent		+= RightTriggerPressedDownHandler;
		m_PC.GetRightPaddle().PaddleTriggerPressedUpEvent 		+= RightTriggerPressedUpHandler;
	}

	void LeftTriggerPressedDownHandler() {
		if(Singleton<ArcadeMode>.I.PlayingWave) {
		
		}
	}

	void RightTriggerPressedDownHandler() {
		if(Singleton<ArcadeMode>.I.PlayingWave) {
		
		}
	}

	void LeftTriggerPressedUpHandler() {
		if(Singleton<ArcadeMode>.I.PlayingWave) {
		
		}
	}

	void RightTriggerPressedUpHandler() {
		if(Singleton<ArcadeMode>.I.PlayingWave) {
		
		}
	}

    /// <summary>
    /// Unsubscribes while ActivePowerUp still refers to the deactivating power-up, then clears it;
    /// swapping the two steps would dereference null.
    /// </summary>
    void RightPowerUpDeactivate()
    {
        m_PC.GetRightPaddle().ActivePowerUp.onDeactivateEvent -= RightPowerUpDeactivate;
        m_PC.GetRightPaddle().ActivePowerUp = null;
    }

    void LeftPowerUpDeactivate()
    {
        m_PC.GetLeftPaddle().ActivePowerUp.onDeactivateEvent -= LeftPowerUpDeactivate;
        m_PC.GetLeftPaddle().ActivePowerUp = null;
    }

    /// <summary>
    /// Requires the right paddle's ActivePowerUp to be set already; RightPowerUpDeactivate undoes
    /// this subscription.
    /// </summary>
    public void SetRightPaddlePowerUpEvent()
    {
        m_PC.GetRightPaddle().ActivePowerUp.onDeactivateEvent += RightPowerUpDeactivate;
    }

    public void SetLeftPaddlePowerUpEvent()
    {
        m_PC.GetLeftPaddle().ActivePowerUp.onDeactivateEvent += LeftPowerUpDeactivate;
    }
}
