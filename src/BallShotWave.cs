/*
 * Group of ball shooters whose MaxShotTime is the latest spawn delay among them, worked out again
 * each time the group is enabled; e.g. delays of 0.5, 1 and 2.5 give 2.5.
 */
using UnityEngine;
using System.Collections.Generic;


public class BallShotWave : MonoBehaviour
{
	[SerializeField] List<BallShot_Arcade> m_BallShooters;
	
	float maxShotTime = 0;
	public float MaxShotTime {
		get { return maxShotTime; }
	}

	float timer = 0;


	public void OnEnable ()
	{
		maxShotTime = 0;

		foreach (BallShot_Arcade ballShooter in m_BallShooters) {
			if (ballShooter.ballSpawnTime > maxShotTime) {
				maxShotTime = ballShooter.ballSpawnTime;
			}
		}

		timer = maxShotTime;
	}
}
