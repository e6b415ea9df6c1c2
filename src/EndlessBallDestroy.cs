using UnityEngine;
using System.Collections;

/// <summary>
/// Removes any ball entering this trigger, plays the goal sound and shows GoalEffect for one
/// second, spawning a replacement once no balls remain.
/// </summary>
public class EndlessBallDestroy : MonoBehaviour {

	public GameObject GoalEffect;

	void OnTriggerEnter(Collider other)
	{
		BallVelocity ball = other.GetComponent<BallVelocity>();

		if(ball != null)
		{
			// The decrement comes first, so only the ball taking the count from 1 to 0 triggers
			// the respawn.
			if(--BallVelocity.BallCount == 0)
			{
				Singleton<EnergyController>.I.LastBallLost();
				Singleton<ArcadeModeEndless>.I.SpawnBall();
			}

			Destroy(ball.gameObject);

			Singleton<AudioManager>.I.PlaySFX(Resources.Load("Audio/Sfx/FenneTec/Goal V2") as AudioClip);
			
			StartCoroutine(DoGoalEffect());
		}
	}

	IEnumerator DoGoalEffect()
	{
		GoalEffect.SetActive(true);
		yield return new WaitForSeconds(1.0f);
		GoalEffect.SetActive(false);
	}
}
