/*
 * Switches a level button between its enabled and disabled visuals, turning its capsule collider
 * on or off with them.
 */
using UnityEngine;

public class LevelButton : MonoBehaviour 
{
	public GameObject EnabledState;
	public GameObject DisabledState;

	public void SetEnabled(bool enabled)
	{
		EnabledState.SetActive(enabled);
		DisabledState.SetActive(!enabled);
		GetComponent<CapsuleCollider>().enabled = enabled;
	}
}
