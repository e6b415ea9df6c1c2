using UnityEngine;

/// <summary>
/// The local player's rig in the networked match: head camera and the two tracked controllers,
/// which hold the paddles and the menu pointers. MENU shows the pointers and hides the paddles;
/// IN_GAME shows the paddles instead.
/// </summary>
public class PlayerControllerNet : MonoBehaviour
{
    public Camera Camera;

    [SerializeField]
    private GameObject m_LeftController;
    [SerializeField]
    private GameObject m_RightController;
    [SerializeField]
    private GameObject[] m_Paddles;
    [SerializeField]
    private GameObject[] m_Pointers;

    public GameObject GetLeftController()
    {
        return m_LeftController;
    }

    public GameObject GetRightController()
    {
        return m_RightController;
    }

    public void SetNetPlayerState(NetPlayerState state)
    {
        bool inGame = state == NetPlayerState.IN_GAME;
        foreach (GameObject paddle in m_Paddles)
        {
            paddle.SetActive(inGame);
        }
        foreach (GameObject pointer in m_Pointers)
        {
            pointer.SetActive(!inGame);
        }
    }
}
