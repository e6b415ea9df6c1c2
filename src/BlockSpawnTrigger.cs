using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Marks its spawn spot as taken while any collider is inside it.
/// </summary>
public class BlockSpawnTrigger : MonoBehaviour {

	public Transform SpawnPoint;

	public bool Empty = true;

	// Destroyed colliders send no exit, so they are dropped when another one leaves.
	private List<Collider> m_Inside = new List<Collider>();
	
	void Update()
	{
		// Sets the spot back to free every frame while the generator reports empty, overriding
		// colliders still inside.
		if(Singleton<ArcadeModeEndless>.I.InGame() && Singleton<ArcadeModeEndless>.I.TheBlockGenerator.Empty())
		{
			Empty = true;
		}
	}

	void OnTriggerEnter(Collider col)
    {
		m_Inside.Add(col);
		Empty = false;
	}

	void OnTriggerExit(Collider col)
	{
		m_Inside.Remove(col);
		m_Inside.RemoveAll(c => c == null);
		Empty = m_Inside.Count == 0;
	}
}
