/*
 * Plays a one-time timed introduction to the game-over zone on the first frame a wave is playing,
 * and pauses ball spawning meanwhile. The text shows alone for 3.5 s, then with arrows and zone
 * effects for 2 s. The zone objects are then toggled and kept up for 4 s. Finally the text is
 * hidden, the wave's blocks are shown and a ball spawns, about 9.5 s in all.
 */
using System.Collections;
using UnityEngine;

public class TutorialGameOverZone : MonoBehaviour
{
    private const float GAMEOVER_SHOW_TEXT = 3.5f;
    private const float HIDE_DELAY = 2f;
    private const float HIDE_DELAY_LONG = 4f;
    private const string GAMEOVER_ZONE_TEXT = "If the Blocks get here \n it's game over!";

    private bool showed;


    private void Update()
    {
        if (Singleton<ArcadeMode>.I.PlayingWave)
        {
            if (!showed)
            {
                showed = true;
                StartCoroutine(ShowGameOverInstructions());
            }
        }
    }

    private IEnumerator ShowGameOverInstructions()
    {
        Singleton<ArcadeMode>.I.BallSpawner.gameObject.SetActive(false);
        StartCoroutine(Singleton<PowerUpTutorialUI>.I.Tween(Singleton<PowerUpTutorialUI>.I.InstructionText, true));
        Singleton<PowerUpTutorialUI>.I.InstructionTextMesh.text = GAMEOVER_ZONE_TEXT;
        yield return new WaitForSeconds(GAMEOVER_SHOW_TEXT);
        Singleton<PowerUpTutorialUI>.I.GameOverArrows.SetActive(true);
        Singleton<PowerUpTutorialUI>.I.GameOverZoneLaser.SetActive(true);
        Singleton<PowerUpTutorialUI>.I.GameOverZoneHoneyComb.SetActive(true);
        yield return new WaitForSeconds(HIDE_DELAY);
        // Each zone object is deactivated and reactivated within the same frame.
        Singleton<PowerUpTutorialUI>.I.GameOverZoneLaser.SetActive(false);
        Singleton<PowerUpTutorialUI>.I.GameOverZoneLaser.SetActive(true);
        Singleton<PowerUpTutorialUI>.I.GameOverZoneHoneyComb.SetActive(false);
        Singleton<PowerUpTutorialUI>.I.GameOverZoneHoneyComb.SetActive(true);
        yield return new WaitForSeconds(HIDE_DELAY_LONG);
        // The laser zone stays active after the sequence; only the arrows and honeycomb are
        // hidden.
        Singleton<PowerUpTutorialUI>.I.GameOverArrows.SetActive(false);
        Singleton<PowerUpTutorialUI>.I.GameOverZoneHoneyComb.SetActive(false);
        StartCoroutine(Singleton<PowerUpTutorialUI>.I.Tween(Singleton<PowerUpTutorialUI>.I.InstructionText, false));
        Singleton<ArcadeMode>.I.BallSpawner.gameObject.SetActive(true);
        Singleton<ArcadeMode>.I.CurrentWave.ShowBlocks();
        Singleton<ArcadeMode>.I.BallSpawner.SpawnBall();
    }
}
