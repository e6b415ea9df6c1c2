using UnityEngine;

/// <summary>
/// Switches the controllers between menu mode (laser pointers out, paddles away) and play mode
/// (paddles out, pointers away).
/// </summary>
public class MenuManager : MonoBehaviour
{
    public static MenuManager Instance = null;

    [SerializeField]
    private GameObject[] m_LaserPointers;
    [SerializeField]
    private GameObject[] m_Paddles;

    void Awake()
    {
        Instance = this;
    }

    void OnDestroy()
    {
        Instance = null;
    }

    public void SetMenuState(bool menu)
    {
        foreach (GameObject go in m_LaserPointers)
        {
            go.SetActive(menu);
        }

        foreach (GameObject go in m_Paddles)
        {
            go.SetActive(!menu);
        }
    }
}
