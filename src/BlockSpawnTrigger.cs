using UnityEngine;

/// <summary>
/// Marks its spawn spot as taken while any collider is inside it.
/// </summary>
public class BlockSpawnTrigger : MonoBehaviour {

	public Transform SpawnPoint;

	public bool Empty = true;
	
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
		Empty = false;
	}

	void OnTriggerExit(Collider col)
	{
		Empty = true;
	}
}
