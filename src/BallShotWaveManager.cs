/*
 * Cycles through ball waves, in list order or at random, keeping one wave active at a time. After
 * a start delay the first wave is switched on. Update then counts a timer down and moves to
 * another wave once the current wave's latest shot plus the gap between waves has passed.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;


public class BallShotWaveManager : MonoBehaviour  
{
	[SerializeField] float m_DelayStart = 5f;
	[SerializeField] float m_DelayBetweenWaves = 2f;
	[SerializeField] List<BallShotWave> m_BallShotWaves;
	[SerializeField] bool m_isRandomWaves;
	
	BallShotWave m_CurrentBallWave;

	int currentBallWaveIndex = 0;
	float timeToNextWave;
	float timer = 0;


	void OnEnable()
	{
		currentBallWaveIndex = 0;
		// The list must hold at least one wave.
		m_CurrentBallWave = m_BallShotWaves[currentBallWaveIndex];
		timeToNextWave = m_CurrentBallWave.MaxShotTime;
		
		StartCoroutine("DelayWave", m_DelayStart);
	}


	void Update()
	{
		timer -= Time.deltaTime;
		if (timer <= 0)
		{
			if (m_isRandomWaves)
			{
				StartRandomWave();
			}
			else
			{
				StartNextWave();
			}
		}
	}


	void StartRandomWave()
	{		
		m_CurrentBallWave.gameObject.SetActive(false);

        currentBallWaveIndex = Random.Range(0, m_BallShotWaves.Count);
		
		m_CurrentBallWave = m_BallShotWaves[currentBallWaveIndex];
		// Activating the wave first runs its OnEnable, which refreshes MaxShotTime before the
		// timer reads it. A wave picked twice in a row is switched off and on, so it starts over.
		m_CurrentBallWave.gameObject.SetActive(true);

		timer = m_CurrentBallWave.MaxShotTime + m_DelayBetweenWaves;
	}


	void StartNextWave()
	{
		m_CurrentBallWave.gameObject.SetActive(false);

		// Steps through the list and wraps, e.g. with three waves index 2 goes back to 0.
		if(currentBallWaveIndex < m_BallShotWaves.Count-1)
        {
            currentBallWaveIndex++;
        }
        else
        {
            currentBallWaveIndex = 0;
        }

		m_CurrentBallWave = m_BallShotWaves[currentBallWaveIndex];
		m_CurrentBallWave.gameObject.SetActive(true);

		timer = m_CurrentBallWave.MaxShotTime + m_DelayBetweenWaves;
	}


	IEnumerator DelayWave(float delay)
	{
		// Covers the start delay so Update does not switch waves before the first one starts; e.g.
		// a 5 s delay, a 2 s gap and a MaxShotTime of 0 give 7 s.
		timer = delay + m_CurrentBallWave.MaxShotTime + m_DelayBetweenWaves;
		yield return new WaitForSeconds(delay);
		m_CurrentBallWave.gameObject.SetActive(true);
		// Set again after activation, because enabling the wave recalculates its MaxShotTime.
		timer = m_CurrentBallWave.MaxShotTime + m_DelayBetweenWaves;
	}
}
