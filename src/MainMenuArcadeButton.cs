/*
 * When selected, loads the scene named in LobbyScene through SceneTransitionManager.
 */
using UnityEngine;

public class MainMenuArcadeButton : RaycastButtons
{
	public string LobbyScene;

	public override void Selected()
	{
		Singleton<SceneTransitionManager>.I.LoadScene(LobbyScene);
	}
}
