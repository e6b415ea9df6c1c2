/*
 * Goal trigger that removes each ball entering it and plays a sound and a one-second effect. When
 * that was the last ball, it gives the tutorial a new idle ball while its instructions are still
 * unfinished, and otherwise counts a lost ball and respawns one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SinglePlayerGoal : MonoBehaviour {
    public GameObject GoalEffect;

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Ball")
        {
            Destroy(other.gameObject);

            // Destroy takes effect at frame end, so FindObjectsOfType still finds this ball, and
            // isLastBall therefore leaves it out.
            if (isLastBall(other.GetComponent<BallVelocity>()))
            {
                GravityGunTutorial tutorial = Singleton<ArcadeMode>.I.CurrentWave as GravityGunTutorial;

                if (tutorial != null && !Singleton<ArcadeMode>.I.CurrentWave.gameObject.GetComponent<GravityGunTutorial>().InstructionsCleared())
                {
                    Singleton<ArcadeMode>.I.CurrentWave.gameObject.GetComponent<GravityGunTutorial>().SpawnIdleBall();
                }
                else
                {
                    Singleton<ArcadeScoreManager>.I.BallLost();
                    Singleton<ArcadeScoreManager>.I.BallRespawn();
                }
                    
            }

            AudioClip goalSfx = Resources.Load("Audio/Sfx/Win_Lose_goal/app_game_interactive_alert_tone_030") as AudioClip;
            Singleton<AudioManager>.I.PlaySFX(goalSfx);

            StartCoroutine(DoGoalEffect());
        }
    }

    IEnumerator DoGoalEffect()
    {
        if (GoalEffect != null)
        {
            AudioSource audio = GetComponent<AudioSource>();
            if (audio) audio.Play();
            GoalEffect.SetActive(true);
            yield return new WaitForSeconds(1f);
            GoalEffect.SetActive(false);
        }
        else
        {
            yield return new WaitForSeconds(0f);
        }
        
    }

    bool isLastBall(BallVelocity currentBall)
    {
        // Counts every BallVelocity in the scene other than the given one and returns true when
        // none remain; e.g. two balls with one in the goal give false.
        var balls = FindObjectsOfType<BallVelocity>();
        List<BallVelocity> otherBalls = new System.Collections.Generic.List<BallVelocity>();
        for(int x = 0; x < balls.Length; x++)
        {
            if (balls[x] != currentBall)
                otherBalls.Add(balls[x]);
        }

        return (otherBalls.Count == 0);
    }



	
}
