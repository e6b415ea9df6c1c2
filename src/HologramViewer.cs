using UnityEngine;

/// <summary>
/// Shows one of the lobby holograms at a time, by index (LobbyMenu's hologram order).
/// </summary>
public class HologramViewer : MonoBehaviour
{
    [SerializeField]
    private GameObject[] m_Holograms;

    public void LoadHologram(int index)
    {
        for (int i = 0; i < m_Holograms.Length; i++)
        {
            m_Holograms[i].SetActive(i == index);
        }
    }
}
