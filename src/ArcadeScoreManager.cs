/*
 * Tracks play time while PlayingWave is set and a ball count that starts at NumberOfBallsPerWave
 * and drops with each lost ball. WaveComplete snapshots the time, and BallRespawn asks ArcadeMode
 * to spawn a ball after its delay.
 */
using UnityEngine;

public class ArcadeScoreManager : Singleton<ArcadeScoreManager> 
{
	[HideInInspector]
	public bool PlayingWave;
	public float PlayTime;					// current time spent playing wave, used for scoring
	public int NumberOfBallsPerWave = 5;	// score bonus

	private float WaveClearedTime;	
	private int _currentBalls;

	public int CurrentBalls
	{
		get{ return _currentBalls;}
		set { _currentBalls = value;}
	}

	protected override void Awake()
	{
		base.Awake();
		PlayingWave = true;
		CurrentBalls = NumberOfBallsPerWave;
	}

	void Update()
	{
		if(PlayingWave)
		{
			PlayTime += Time.deltaTime;
		}
	}

	public void BallLost()
	{
		CurrentBalls--;
	}

	public void BallRespawn()
	{
		StartCoroutine(Singleton<ArcadeMode>.I.SpawnNewBallWithDelay());
	}

	public void ResetBallCount()
	{
		CurrentBalls = NumberOfBallsPerWave;
	}

	public void WaveComplete()
	{
		WaveClearedTime = PlayTime;
	}

	public void GameOver()
	{

	}

	// default calculation
	private int CalculateScore()
	{
		// The cast applies to PlayTime before multiplying, so 12.7 seconds with 3 balls gives
		// 12*1000 + 600 = 12600.
		return (int) PlayTime * 1000 + (200 * CurrentBalls);
	}


}
