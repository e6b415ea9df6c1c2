using UnityEngine;

/// <summary>
/// The game's network holder, reached through GameManager; stages hand it their spawn points.
/// </summary>
public class NetworkManager_CP : MonoBehaviour
{
    [SerializeField]
    private SpawnManager m_SpawnManager = new SpawnManager();
    public SpawnManager SpawnManager
    {
        get
        {
            return m_SpawnManager;
        }
    }
}
