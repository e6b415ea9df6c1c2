/*
 * Scales the object up toward highlightedSize while highlighted, and snaps it back to unit scale
 * otherwise.
 */
using UnityEngine;

public class Highlighted : MonoBehaviour
{
	public bool isHighlighted = false;
	public float highlightedSize = 2f;

	public float speed = 1f;
	Vector3 targetScale;


	public void SetHighlighted(bool value)
	{
		isHighlighted = value;
	}

	public bool GetHighlighted()
	{
		return isHighlighted;
	}


	// Use this for initialization
	void Start ()
	{
		// Worked out once, so changing highlightedSize after Start has no effect.
		targetScale = new Vector3 (highlightedSize, highlightedSize, highlightedSize);
	}

	// Update is called once per frame
	void Update ()
	{
		if (isHighlighted) {
			// Each frame covers a fraction speed × deltaTime of the remaining gap, e.g. about 1.7%
			// at speed 1 and 60 fps, so the scale eases in.
			transform.localScale = Vector3.Lerp (transform.localScale, targetScale, speed * Time.deltaTime);
		} else {
			transform.localScale = Vector3.one;
		}
	}
}
