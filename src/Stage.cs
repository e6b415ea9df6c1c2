/*
 * On Awake, hands its spawn point list to the game manager's network spawn manager. It reaches the
 * manager through the singleton accessor, which creates one if none exists.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections.Generic;

public class Stage : MonoBehaviour {
	
	[SerializeField] private List<Goal> m_Goals;
	[SerializeField] private List<Transform> m_SpawnPoints;
    [SerializeField] private GameObject m_StartMessage;
	
    void Awake()
    {
		Singleton<GameManager>.I.NetworkManager.SpawnManager.SpawnPoints = m_SpawnPoints;
	}
}
