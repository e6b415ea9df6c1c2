/*
 * Base component with empty virtual hover and select hooks for subclasses to override.
 */
using UnityEngine;

public class RaycastSelectable : MonoBehaviour {

	public virtual void OnHover()
	{
	}

	public virtual void OnSelect()
	{
	}
}
