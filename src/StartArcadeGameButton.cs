/*
 * Start button that plays its out animation and runs the UI manager's start coroutine on this
 * object, passing its BoxCollider.
 */
using UnityEngine;

public class StartArcadeGameButton : RaycastButtons 
{
	public const string outAnimName = "out";

	public override void Selected()
	{
		ButtonAnims.Play(outAnimName);
		StartCoroutine(Singleton<ArcadeUIManager>.I.StartButtonClicked(GetComponent<BoxCollider>()));
	}

}
