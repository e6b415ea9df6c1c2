/*
 * Flags a touch between the tutorial ball and any object with a HandController, so
 * GravityGunTutorial can replace the ball before it is pulled.
 */
using UnityEngine;

public class TutorialBall : MonoBehaviour
{
    public GravityGunTutorial TutorialWave;
    public bool PaddleHit;

    private void Awake()
    {
        // The cast throws unless the current wave is a GravityGunTutorial.
        TutorialWave = (GravityGunTutorial)Singleton<ArcadeMode>.I.CurrentWave;
    }

    private void OnCollisionEnter(Collision other)
    {
        Debug.Log("Collision Called");
        if (other.transform.GetComponent<HandController>())
        {
            PaddleHit = true;
        }
    }
}
