/*
 * Button that plays its point animation on hover and its out animation on select, then calls
 * Selected, which subclasses override.
 */
using UnityEngine;

public class RaycastButtons : RaycastSelectable
{
	public Animation ButtonAnims;

	public override void OnHover()
	{
        ButtonAnims.Play("point");
	}

	public override void OnSelect()
	{
		ButtonAnims.Play("out");
        Selected();
	}

	public virtual void Selected()
	{
		
	}
			
}
