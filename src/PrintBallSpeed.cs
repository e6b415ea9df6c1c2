/*
 * Shows the tutorial's idle ball velocity in a Text on this object. It searches for the tutorial
 * each frame, skipping that frame, until one exists.
 */
using UnityEngine;

public class PrintBallSpeed : Singleton<PrintBallSpeed> {

    public BallVelocity CurrentBall;
    private GravityGunTutorial TutorialWave;

    private void Update() 
    {
        if (TutorialWave == null)
        {
            TutorialWave = FindObjectOfType<GravityGunTutorial>();
            return;
        }
            

        CurrentBall = TutorialWave.IdleBall;

        if (CurrentBall != null)
        {
            GetComponent<UnityEngine.UI.Text>().text = CurrentBall.Velocity.ToString();
        }
    }
        
}
