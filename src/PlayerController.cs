using UnityEngine;

/// <summary>
/// The local player's rig: head camera, avatar and the two paddle hands.
/// </summary>
public class PlayerController : MonoBehaviour
{
    public Camera Camera;
    public Character Character;
    public int PlayerNum;

    [SerializeField]
    private HandController m_LeftPaddle;
    [SerializeField]
    private HandController m_RightPaddle;

    public HandController GetLeftPaddle()
    {
        return m_LeftPaddle;
    }

    public HandController GetRightPaddle()
    {
        return m_RightPaddle;
    }

    /// <summary>
    /// A paddle shown again starts on its default paddle unless it still holds a power-up
    /// (HandController.OnEnable).
    /// </summary>
    public void SetPaddles()
    {
        m_LeftPaddle.gameObject.SetActive(true);
        m_RightPaddle.gameObject.SetActive(true);
    }

    /// <summary>
    /// MENU brings out the laser pointers and puts the paddles away; IN_GAME does the opposite.
    /// </summary>
    public void SetPlayerState(PlayerState state)
    {
        MenuManager.Instance.SetMenuState(state == PlayerState.MENU);
    }
}
