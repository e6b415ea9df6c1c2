/*
 * When selected, loads the level waves, resets the arcade scene, then calls ArcadeUIManager's
 * next-level handler, in that order.
 */
using UnityEngine;

public class NextLevelButton : RaycastButtons {
	
	public override void Selected()
	{
		Singleton<ArcadeMode>.I.LoadLevelWaves();
		Singleton<ArcadeMode>.I.ResetScene();
		Singleton<ArcadeUIManager>.I.PlayNextLevelButtonClicked();
	}
}
