/*
 * Test scene helper that pulses both controllers, using the inspector values Duration and
 * Strength, whenever either paddle's trigger is pressed, and unhooks from both triggers when
 * destroyed.
 */
using UnityEngine;

public class DebugVibrationRoom : MonoBehaviour {

    private PlayerController m_PC;
    private int m_Index;
    public float Duration = 1;
    public ushort Strength = 1000;
    
    private void Start()
    {
        m_PC = FindObjectOfType<PlayerController>();
        m_PC.GetLeftPaddle().PaddleTriggerPressedDownEvent += TriggerHandler;
        m_PC.GetRightPaddle().PaddleTriggerPressedDownEvent += TriggerHandler;
    }

    private void TriggerHandler()
    {
        // Strength goes in as the pulse length argument of PulseForDuration.
        m_PC.GetRightPaddle().GetComponent<HandController>().PulseForDuration(Duration, Strength);
        m_PC.GetLeftPaddle().GetComponent<HandController>().PulseForDuration(Duration, Strength);
    }

    void OnDestroy()
    {
        m_PC.GetLeftPaddle().PaddleTriggerPressedDownEvent -= TriggerHandler;
        m_PC.GetRightPaddle().PaddleTriggerPressedDownEvent -= TriggerHandler;
    }

}
