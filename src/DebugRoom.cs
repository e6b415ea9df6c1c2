/*
 * Test scene helper: the left paddle's trigger or the L key resets the scene's BallVelocity, and
 * the right trigger or the R key calls SpeedBoost(1.1f) on it.
 */
using UnityEngine;

public class DebugRoom : MonoBehaviour 
{
    private PlayerController m_PC;
    private BallVelocity m_BV;

    private void Start()
    {
        m_PC = FindObjectOfType<PlayerController>();
        m_PC.GetLeftPaddle().PaddleTriggerPressedDownEvent += LeftTriggerHandler;
        m_PC.GetRightPaddle().PaddleTriggerPressedDownEvent += RightTriggerHandler;
        m_BV = FindObjectOfType<BallVelocity>();
    }

    private void Update() {
        if (Input.GetKeyDown(KeyCode.L)) {
            LeftTriggerHandler();
        }
        if (Input.GetKeyDown(KeyCode.R)) {
            RightTriggerHandler();
        }
    }

    private void LeftTriggerHandler()
    {
        m_BV.Reset();
    }

    private void RightTriggerHandler()
    {
        m_BV.SpeedBoost(1.1f);
    }

    /// <summary>
    /// Unhooks the handlers so the paddles keep no references to this destroyed object.
    /// </summary>
    void OnDestroy()
    {
        m_PC.GetLeftPaddle().PaddleTriggerPressedDownEvent -= LeftTriggerHandler;
        m_PC.GetRightPaddle().PaddleTriggerPressedDownEvent -= RightTriggerHandler;
    }
}
