/*
 * Drives one arcade level as a small state machine. Start reads the chosen level from the
 * Datastore and enters LevelInit; StartLevelWaves enters PlayingWaves, which spawns the first wave
 * and a ball; Update watches for the current wave to be cleared. A cleared wave removes balls,
 * lasers, energy and power-ups, then either spawns the next wave prefab from Waves or, after the
 * last, records progress and enters GameWin. GameOver and ResetScene enter GameLose and
 * LevelReset. CurrentWaveIndex is one-based, so every spawn indexes Waves with CurrentWaveIndex-1.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ArcadeMode : Singleton<ArcadeMode> 
{
	public int CurrentWaveIndex = 1;	// 1-based: the current wave is Waves[CurrentWaveIndex-1]
	/// <summary>
	/// Used in the resource folder name, padded to two digits.
	/// </summary>
	public int CurrentLevel = 1;
    public GameObject GameOverZone;
    public ArcadeWave CurrentWave;
    public List<ArcadeWave> Waves;
    public GameObject Ball;
    public float BallDelay = 2f;
    public SingleBallSpawner BallSpawner;
    /// <summary>
    /// Set true on entering PlayingWaves and false in WaveCleared, GameWin and GameLose;
    /// ArcadeEventHandler and ArcadeGameOverZone read it.
    /// </summary>
    public bool PlayingWave;
    [SerializeField] ArcadeEventHandler m_ArcadeEventHandler;
	public PlayerController m_PC;
	private ArcadeState m_ArcadeState;

	private enum ArcadeState
	{
		LevelInit,
		PlayingWaves,
		GameWin,
		GameLose,
		LevelReset
	}
	// Use this for initialization
	void Start () 
	{
		m_PC = GameObject.FindObjectOfType<PlayerController>();
		// check if a level has been loaded from the menus
		// else default to level 1
		SetCurrentLevel();

		// LevelInit only shows the menu and starts music; no wave exists until StartLevelWaves
		// runs.
		ArcadeLevelLoaded();
	}

	void Update()
	{
		// The null check covers the time after the last wave, when WaveCleared sets CurrentWave to
		// null.
		if(CurrentWave != null)
        if(CurrentWave.gameObject.activeSelf && CurrentWave.Cleared())
        {
        	WaveCleared();
        }
	}

	public void PlayLevel()
	{
			CurrentWave.gameObject.SetActive(true);
	}

	/// <summary>
	/// Order matters: balls, lasers and energy are destroyed and power-ups removed before the next
	/// wave is spawned, so nothing from the old wave carries over.
	/// </summary>
	public void WaveCleared()
	{
		PlayingWave = false;
		// stop spawning balls if any
		Singleton<ArcadeScoreManager>.I.WaveComplete();
		BallSpawner.StopBallSpawn();
		DestroyAllBalls(); 
		DestroyAllLasers();
		DestroyAllEnergy();

		// remove any active power ups
        if (m_PC.GetLeftPaddle().ActivePowerUp != null)
        {
            m_PC.GetLeftPaddle().ActivePowerUp.RemovePowerUp();
        }
        if (m_PC.GetRightPaddle().ActivePowerUp != null)
        {
            m_PC.GetRightPaddle().ActivePowerUp.RemovePowerUp();
        }

        Singleton<AudioManager>.I.PlaySFX( 
						Resources.Load("Audio/Sfx/Win_Lose_goal/app_game_interactive_alert_tone_022") as AudioClip);

		// show Wave Cleared UI
		if (Waves[Waves.Count-1].waveID == CurrentWave.waveID)
		{
			Singleton<ArcadeUIManager>.I.ShowLevelCompleteUI();
			if (CurrentWave != null) {
                Destroy(CurrentWave.gameObject);
            }
            CurrentWave = null;
			ArcadeModeCleared();
		}
		else
		{
			// spawn next wave and destroy the old one after a short delay
			Singleton<ArcadeUIManager>.I.ShowWaveClearedUI();
			// Clearing wave 1 of 3 makes the index 2, and the coroutine spawns Waves[1].
			CurrentWaveIndex++;

			// The new wave becomes CurrentWave at once, while the old object lingers 0.1 seconds
			// before it is destroyed.
			StartCoroutine(SpawnWaveDelayedDestroy(CurrentWaveIndex-1));
			Singleton<ArcadeUIManager>.I.StartWave();
		}

	}

	void WaveRewind()
	{
		// Steps back only when the index is 2 or more; at wave 1 nothing happens.
		if(CurrentWaveIndex-1 > 0)
		{
			// step back by one to respawn the previous wave
			CurrentWaveIndex--;
			SpawnWave(CurrentWaveIndex-1);
			Singleton<ArcadeUIManager>.I.StartWave();
		}
	}

	void SpawnWave(int WaveIndex)
	{
		// Unlike SpawnWaveDelayedDestroy, the previous wave is destroyed immediately.
		if(CurrentWave != null) {
			Destroy(CurrentWave.gameObject);
		}
	 	ArcadeWave Wave = Instantiate(Waves[WaveIndex]);

	 	Wave.transform.parent = this.transform;
        CurrentWave = Wave.GetComponent<ArcadeWave>();
	}


	IEnumerator SpawnWaveDelayedDestroy(int WaveIndex)
	{
		GameObject oldWave = null;

		// record previous gameobject to destroy after delay
		if(CurrentWave != null) {
            oldWave = CurrentWave.gameObject;
        }
        // Instantiate wave 
       	ArcadeWave Wave = Instantiate(Waves[WaveIndex]);
       	
       	Wave.transform.parent = this.transform;
        CurrentWave = Wave.GetComponent<ArcadeWave>();

        // Wait briefly for transition to finish
        yield return new WaitForSeconds(0.1f);
        // destroy delayed wave
		Destroy(oldWave);

		// The tutorial's final wave starts hidden; its TutorialGameOverZone shows it.
		if (WaveIndex == Waves.Count - 1 && FindObjectOfType<TutorialGameOverZone>())
		{
			CurrentWave.HideBlocks();
		}

	}

	
	/// <summary>
	/// After a delay, respawn the current wave, activate it and spawn a ball
	/// </summary>
	IEnumerator DelayedWaveStart()
    {
    	yield return new WaitForSeconds(2f);
                
		// Respawns the wave at the current index, replacing whatever instance is there.
		SpawnWave(CurrentWaveIndex-1);
        CurrentWave.gameObject.SetActive(true);
        SpawnBall();

    }

    // load player levels from resources folder
    // sorted by level folders
    public void LoadLevelWaves()
    {
        // Level 7 loads from GameMode/TrainingWaves/Level07, level 12 from Level12.
        string currentLevel = CurrentLevel < 10 ? ("0" + CurrentLevel.ToString())
                                                        :  CurrentLevel.ToString();

        Object[] loadWaves = Resources.LoadAll("GameMode/TrainingWaves/Level" + currentLevel);

        // An empty or missing folder leaves the Inspector-assigned Waves in place.
        if(loadWaves.Length > 0) {
            Waves.Clear(); // if new waves, start from wave 0 (wave 1)

            foreach(Object wave in loadWaves)
            {
                GameObject waveObject = (GameObject)wave;
                // Each loaded asset is cast to GameObject, so the folder must hold only prefabs;
                // any other asset type makes the cast throw.
                Waves.Add(waveObject.GetComponent<ArcadeWave>());
            }
        }
    }

    /// <summary>
    /// Uses CurrentLevel as it stands; after ArcadeModeCleared has incremented it, this tells
    /// whether the next level has any waves.
    /// </summary>
    public bool CheckIfNextLevel()
    {
    	string currentLevel = CurrentLevel < 10 ? ("0" + CurrentLevel.ToString())
                                                        :  CurrentLevel.ToString();

        Object[] loadWaves = Resources.LoadAll("GameMode/TrainingWaves/Level" + currentLevel);
        
        if(loadWaves.Length > 0 ) {
        	return true;
        }
        return false;
    }

    private void SetCurrentLevel()
    {
        if(Datastore.Has("chosen_level"))
        {
            CurrentLevel = Datastore.Get<int>("chosen_level");
            
            // Level 1 keeps the Waves assigned in the Inspector.
            if(CurrentLevel != 1)
            {
                LoadLevelWaves();
            }
        }
    }
	
	
	private void ArcadeLevelLoaded()
	{
		SetState(ArcadeState.LevelInit);
	}

	public void StartLevelWaves()
	{
		SetState(ArcadeState.PlayingWaves);
	}

	private void ArcadeModeCleared()
	{
		// Stores the level just finished before advancing to the next one.
		PlayerPrefs.SetInt("ArcadeLevel", CurrentLevel);
		CurrentLevel++;

		SetState(ArcadeState.GameWin);
		
	}

	public void ResetScene()
	{
		SetState(ArcadeState.LevelReset);
	}

	public void GameOver()
	{
		SetState(ArcadeState.GameLose);
	}

	private void DestroyAllBalls()
    {
        // prevent adding energy ball when wave ends
        // destroy any balls still being spawned
        Ball[] balls = FindObjectsOfType(typeof(Ball)) as Ball[];
        foreach (Ball ball in balls)
        {
            Destroy(ball.gameObject);
        }

    }

    private void DestroyAllEnergy()
    {
    	Energy[] energy = FindObjectsOfType(typeof(Energy)) as Energy[];
        foreach (Energy en in energy)
        {
            Destroy(en.gameObject);
        }
    }

    /// <summary>
    /// Started by ArcadeScoreManager.BallRespawn, waiting BallDelay seconds before spawning.
    /// </summary>
    public IEnumerator SpawnNewBallWithDelay()
    {
    	yield return new WaitForSeconds(BallDelay);

    	SpawnBall();
    }

    public void SpawnBall()
    {
    	BallSpawner.SpawnBall();
    }

    private void DestroyAllLasers()
    {
    	Laser[] lasers = FindObjectsOfType(typeof(Laser)) as Laser[];
        foreach (Laser laser in lasers)
        {
            Destroy(laser.gameObject);
        }
    }

    /// <summary>
    /// Each state sets menu visibility, music and game-over collider as needed; LevelReset leaves
    /// those to the UI and the next PlayingWaves entry.
    /// </summary>
    void SetState(ArcadeState state)
    {
        switch (state)
        {
            case ArcadeState.LevelInit:
                MenuManager.Instance.SetMenuState(true);
				Singleton<AudioManager>.I.PlayMusic("Audio/Music/GameTracks/GameTrack02", true, true);
                break;
            case ArcadeState.PlayingWaves:
                MenuManager.Instance.SetMenuState(false);
                m_PC.SetPaddles();
                
                PlayingWave = true;
                // if first wave, spawn wave index 0 
                if(CurrentWaveIndex == 1)
                {
                    GameOverZone.GetComponent<BoxCollider>().enabled = true;
                    SpawnWave(0);

                }
                // set current wave active
                CurrentWave.gameObject.SetActive(true);

                // The as cast yields null unless CurrentWave is a GravityGunTutorial.
                if( (CurrentWave as GravityGunTutorial) != null)
                {
                    // gun will spawn its own ball
                }
                else
                {
                    // enable the ball spawner for the move tutorial blocks level
                    if(FindObjectOfType<MoveTutorialBlocks>())
                    {
                        BallSpawner.gameObject.SetActive(true);
                    }
                    SpawnBall();
                }
                
                break;
            case ArcadeState.GameWin:
                PlayingWave = false;
                Singleton<AudioManager>.I.PlayMusic("Audio/Music/Happy End Music V1", false, true);
                MenuManager.Instance.SetMenuState(true);
                Singleton<ArcadeScoreManager>.I.ResetBallCount();
                GameOverZone.GetComponent<BoxCollider>().enabled = false;
                Singleton<ArcadeUIManager>.I.SetGameOverMenu(true, true);
                break;
            case ArcadeState.GameLose:
                PlayingWave = false;
                Singleton<AudioManager>.I.PlayMusic("Audio/Music/Sad End Music V1", false, false);
                MenuManager.Instance.SetMenuState(true);
                GameOverZone.GetComponent<BoxCollider>().enabled = false;
                Destroy(CurrentWave.gameObject);
                StartCoroutine(Singleton<ArcadeUIManager>.I.ShowGameOverMenuWithDelay());
                break;
            case ArcadeState.LevelReset:
            	// replay game
            	CurrentWaveIndex = 1;
            	Singleton<AudioManager>.I.PlayMusic("Audio/Music/GameTracks/GameTrack02", true, true);
            	Singleton<ArcadeUIManager>.I.ClearAllBalls();
            	Singleton<ArcadeUIManager>.I.ShowStartMenu();
            	break;
        }
    }
}
