/*
 * Runs the endless arcade mode as a small state machine. Every transition goes through SetState,
 * which stores the new state and then runs that state's side effects; GameInit has no case, so
 * entering it only changes the stored state. Starting the game enables the block generator and
 * spawns a ball. Losing disables the generator, removes the balls and shows the game-over menu
 * after a delay, and a reset restores the timer, energy, generator and start menu. Other
 * components read InGame to decide whether to act.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//---------------------------------------------------------------------------
// Main methods and variables for gameplay
//---------------------------------------------------------------------------
public class ArcadeModeEndless : Singleton<ArcadeModeEndless>
{   
    public BlockGenerator TheBlockGenerator;

    [SerializeField]
    ArcadeEventHandlerEndless m_ArcadeEventHandler;
    public PlayerController m_PC;
    public SingleBallSpawner BallSpawner;

    
    enum ArcadeState
    {
        LevelInit,
        GameInit,
        InGame,

        GameLose,

        LevelReset,
    }

    /// <summary>
    /// Holds the enum's first value, LevelInit, until Start calls SetState.
    /// </summary>
    ArcadeState m_ArcadeState;

    public float BallDelay = 2f;

    void Start()
    {
        // Replaces any PlayerController assigned in the Inspector with the first one found in the
        // scene.
        m_PC = FindObjectOfType<PlayerController>();
        ArcadeLevelLoaded();
    }

    //---------------------------------------------------------------------------
    // Standard methods for changing Arcade state
    //---------------------------------------------------------------------------
    void ArcadeLevelLoaded()
    {
        SetState(ArcadeState.LevelInit);
    }

    public void InitGame()
    {
        SetState(ArcadeState.GameInit);
    }

    public void StartGame()
    {
        SetState(ArcadeState.InGame);
    }

    public void ResetScene()
    {
        SetState(ArcadeState.LevelReset);
    }

    public void GameOver()
    {
        // Blocks entering the game-over zone in the same step each call this; the first ends it.
        if (InGame())
            SetState(ArcadeState.GameLose);
    }

    public bool InGame()
    {
        return m_ArcadeState == ArcadeState.InGame;
    }

    private void DestroyAllBalls()
    {
        Ball[] balls = FindObjectsOfType(typeof(Ball)) as Ball[];

        foreach (Ball b in balls)
        {
            Destroy(b.gameObject);
        }
    }
    /// <summary>
    /// Has to be run through StartCoroutine; with the default BallDelay of 2 it spawns one ball two
    /// seconds after it starts.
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

        foreach (Laser l in lasers)
        {
            Destroy(l.gameObject);
        }
    }

    //---------------------------------------------------------------------------
    // Handle state changes
    //---------------------------------------------------------------------------
    void SetState(ArcadeState state)
    {
        // The state is stored before the side effects run, so any InGame check made during them
        // already sees the new state.
        m_ArcadeState = state;
        print("setting game state to " + state);
        switch (state)
        {
            case ArcadeState.LevelInit:
                MenuManager.Instance.SetMenuState(true);
                Singleton<AudioManager>.I.PlayMusic("Audio/Music/GameTracks/GameTrack01", true, true);
                BallVelocity.BallCount = 0;
                break;
            case ArcadeState.InGame:
                TheBlockGenerator.gameObject.SetActive(true);
                m_PC.SetPlayerState(PlayerState.IN_GAME);
                SpawnBall();
                break;         
            case ArcadeState.GameLose:
                TheBlockGenerator.gameObject.SetActive(false);
                // Destroy takes effect at the end of the frame, so the balls still exist for the
                // rest of this step.
                DestroyAllBalls();
                Singleton<AudioManager>.I.PlayMusic("Audio/Music/Sad End Music V1", false, false);
                MenuManager.Instance.SetMenuState(true);
                StartCoroutine(Singleton<ArcadeUIManagerEndless>.I.ShowGameOverMenuWithDelay());
                break;
            case ArcadeState.LevelReset:
                Singleton<AudioManager>.I.PlayMusic("Audio/Music/GameTracks/GameTrack01", true, true);
                Singleton<ArcadeUIManagerEndless>.I.CurrentPlayTime = 0;
                Singleton<EnergyController>.I.Reset();
                TheBlockGenerator.Reset();
                Singleton<ArcadeUIManagerEndless>.I.ShowStartMenu();
                // BallVelocity.BallCount is zeroed here and on level load, but not on a game loss.
                BallVelocity.BallCount = 0;
                break;
        }
    }

    public void DemoAchievment()
    {
        SteamManager.Instance.UnlockAchievement(SteamManager.Achievement.ENDLESS_ACHIEVEMENT_06);
    }

    public void BallAchievment()
    {
        // Counts the live BallVelocity components at the moment of the call; ten or more unlock
        // the achievement, while nine do not.
        BallVelocity[] balls = FindObjectsOfType<BallVelocity>();
        if(balls.Length >= 10)
        {
            SteamManager.Instance.UnlockAchievement(SteamManager.Achievement.ENDLESS_ACHIEVEMENT_07);
        }
    }
    
}
