using UnityEngine;

public class RaycastSelector : MonoBehaviour {
	/// <summary>
	/// Bit 5 set, so only colliders on layer 5 are tested.
	/// </summary>
	int selectableLayerMask = 1 << 5; // this is the binary representation of the layer mask for the 
									  // corresponding layer of wich we want to detect raycast hits. 
	int raycastDistance = 100;

    // Update is called once per frame
    void Update()
    {
        DoRaycast();
    }

    void DoRaycast()
	{
		RaycastHit[] hit;
		// RaycastAll returns every hit along the ray, not only the nearest, so objects behind one
		// another are all reported.
		hit = Physics.RaycastAll( transform.position, transform.forward, raycastDistance, selectableLayerMask );
		foreach (RaycastHit hitResult in hit) 
		{
			// Hits whose object has no RaycastSelectable are ignored.
			RaycastSelectable selectable = hitResult.transform.GetComponent<RaycastSelectable>();
			if (selectable)
			{
				print ("Hit " + selectable.transform.gameObject.name);
			}

		}
	}
}
