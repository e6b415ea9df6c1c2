/*
 * Replays the game. It resets the endless mode and its UI when an ArcadeModeEndless exists in the
 * scene, and the regular arcade mode and its UI otherwise.
 */
using UnityEngine;

public class ReplayArcadeGameButton : RaycastButtons 
{
    public override void Selected()
    {
        if(FindObjectOfType<ArcadeModeEndless>())
        {
            Singleton<ArcadeModeEndless>.I.ResetScene();
            Singleton<ArcadeUIManagerEndless>.I.ReplayButtonClicked();
        }
        else
        {
            Singleton<ArcadeMode>.I.ResetScene();
            Singleton<ArcadeUIManager>.I.ReplayButtonClicked();
        }
    }

}
