/*
 * Pause menu button targets: resume through PauseMenuSinglePlayer, or load the scene named by
 * LobbyScene.
 */
using UnityEngine;

public class PauseUIHandler : MonoBehaviour
{
    public static string LobbyScene = "Lobby";

    public void UnPause()
    {
        Singleton<PauseMenuSinglePlayer>.I.HidePauseMenu();
    }
    public void LoadLobby()
    {


        Singleton<SceneTransitionManager>.I.LoadScene(LobbyScene);


    }
}
