/*
 * Pauses and resumes single player play in arcade or endless mode, chosen by EndlessMode. Update
 * polls two tracked controllers and toggles pause when either application menu button is touched.
 * It only pauses while a wave or endless game is in progress. Pausing spawns the menu prefab,
 * halts the mode's spawning, and freezes balls, lasers and rockets, keeping their motion in fields
 * here. Resuming plays a countdown, then restores that motion and respawns any ball whose spawn
 * was cut off. Freezing must come before unfreezing, because restoring reads arrays captured while
 * freezing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PauseMenuSinglePlayer : Singleton<PauseMenuSinglePlayer>
{

    public GameObject PauseMenuPrefab;

    SteamVR_TrackedObject[] TrackedObjs;
    /// <summary>
    /// Tracked devices other than the headset, gathered until at least two are known. Only the
    /// first two are polled.
    /// </summary>
    List<SteamVR_TrackedObject> Controllers;

    GameObject currentMenu;
    public bool isPaused = false;
    public bool EndlessMode = false;
    /// <summary>
    /// Set from the start of HidePauseMenu until the countdown ends, so a second close request
    /// during the countdown is ignored.
    /// </summary>
    bool unPausing = false;


    BallVelocity[] AllBalls;
    Laser[] AllLasers;
    Rocket[] AllRockets;
    float laserSpeed, rocketSpeed;
    /// <summary>
    /// Velocity of each ball at the moment of freezing, keyed by ball and read back on resume.
    /// Across pauses entries are overwritten, not duplicated.
    /// </summary>
    Dictionary<BallVelocity, Vector3> BallDictionary;
    /// <summary>
    /// Set when pausing cut off a spawn before its ball was fired, so that resuming spawns a ball
    /// in its place.
    /// </summary>
    bool FiringNewBall = false;
    // Use this for initialization
    void Start()
    {
        Controllers = new List<SteamVR_TrackedObject>();
        BallDictionary = new Dictionary<BallVelocity, Vector3>();
        GetControllers();
    }
    void GetControllers()
    {
        TrackedObjs = FindObjectsOfType<SteamVR_TrackedObject>();

        foreach (var item in TrackedObjs)
        {
            // Only non-HMD tracked objects with a device index count as controllers, each once.
            if (item.index != SteamVR_TrackedObject.EIndex.Hmd && item.index != SteamVR_TrackedObject.EIndex.None && !Controllers.Contains(item))
            {
                Controllers.Add(item);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Until two controllers exist, the list is rebuilt each frame and no input is read.
        if (Controllers.Count < 2)
        {
            GetControllers();
            return;
        }
        SteamVR_Controller.Device device1 = SteamVR_Controller.Input((int)Controllers[0].index);
        SteamVR_Controller.Device device2 = SteamVR_Controller.Input((int)Controllers[1].index);



        // A menu button touch on either controller pauses while running and resumes while paused.
        if (device1.GetTouchDown(SteamVR_Controller.ButtonMask.ApplicationMenu) || device2.GetTouchDown(SteamVR_Controller.ButtonMask.ApplicationMenu))
        {
            if (!isPaused)
            {
                if (EndlessMode)
                {
                    if (Singleton<ArcadeModeEndless>.I.InGame())
                    {
                        ShowPauseMenu();
                    }
                }
                else
                {
                    Debug.Log(Singleton<ArcadeMode>.I.PlayingWave);
                    if (Singleton<ArcadeMode>.I.PlayingWave)
                    {
                        ShowPauseMenu();
                    }
                }

            }
            else if (isPaused)
            {
                HidePauseMenu();

            }



        }
    }

    void ShowPauseMenu()
    {

        isPaused = true;


        currentMenu = Instantiate(PauseMenuPrefab);


        if (EndlessMode)
        {
            MenuManager.Instance.SetMenuState(true);

            Singleton<ArcadeModeEndless>.I.TheBlockGenerator.gameObject.SetActive(false);
            // A spawn in progress is stopped. If its ball had not left yet, FiringNewBall makes
            // resuming spawn one.
            if (Singleton<ArcadeModeEndless>.I.BallSpawner.CurrentBallSpawn != null)
            {
                Singleton<ArcadeModeEndless>.I.BallSpawner.StopBallSpawn();
                if (!Singleton<ArcadeModeEndless>.I.BallSpawner.BallFired)
                {
                    FiringNewBall = true;
                }
            }

            FreezeBalls();
            FreezeLasers();
            FreezeRockets();
        }
        else
        {
            MenuManager.Instance.SetMenuState(true);

            Singleton<ArcadeMode>.I.PlayingWave = false;
            if (Singleton<ArcadeMode>.I.BallSpawner.CurrentBallSpawn != null)
            {
                Singleton<ArcadeMode>.I.BallSpawner.StopBallSpawn();
                if (!Singleton<ArcadeMode>.I.BallSpawner.BallFired)
                {
                    FiringNewBall = true;
                }
            }
            FreezeBalls();
            FreezeLasers();
            FreezeRockets();
            // Arcade mode also hides the current wave's blocks, and ShowWave restores them on
            // resume.
            HideWave();
        }
    }

    public void HidePauseMenu()
    {
        if (!unPausing)
        {
            unPausing = true;

            Destroy(currentMenu);

            if (EndlessMode)
            {
                StartCoroutine(UnPauseWithCountdownEndless());
            }
            else
            {
                StartCoroutine(UnPauseWithCountdownArcade());
            }

        }
    }

    IEnumerator UnPauseWithCountdownArcade()
    {
        MenuManager.Instance.SetMenuState(false);

        Singleton<ArcadeUIManager>.I.NumberAnimation.SetActive(true);

        Singleton<AudioManager>.I.PlaySFX("Audio/Sfx/DorreZa/CP_SFX_StartCountdown");
        // Waits exactly the length of the countdown animation clip before play resumes.
        yield return new WaitForSeconds(Singleton<ArcadeUIManager>.I.NumberAnimation.GetComponent<Animation>().clip.length);

        Singleton<ArcadeUIManager>.I.NumberAnimation.SetActive(false);

        UnPauseArcadeMode();

    }
    IEnumerator UnPauseWithCountdownEndless()
    {

        MenuManager.Instance.SetMenuState(false);


        Singleton<ArcadeUIManagerEndless>.I.NumberAnimation.SetActive(true);

        Singleton<AudioManager>.I.PlaySFX("Audio/Sfx/DorreZa/CP_SFX_StartCountdown");
        yield return new WaitForSeconds(Singleton<ArcadeUIManagerEndless>.I.NumberAnimation.GetComponent<Animation>().clip.length);

        Singleton<ArcadeUIManagerEndless>.I.NumberAnimation.SetActive(false);

        UnPauseEndlessMode();

    }

    void UnPauseArcadeMode()
    {

        Singleton<ArcadeMode>.I.PlayingWave = true;

        if (FiringNewBall)
        {
            Debug.Log("in here spawning ball");
            Singleton<ArcadeMode>.I.SpawnBall();
            FiringNewBall = false;
        }

        UnFreezeBalls();
        UnFreezeLasers();
        UnFreezeRockets();
        ShowWave();

        // Both flags are cleared last, so only now can Update pause again and HidePauseMenu run
        // again.
        isPaused = false;
        unPausing = false;
    }
    void UnPauseEndlessMode()
    {

        if (FiringNewBall)
        {
            Singleton<ArcadeModeEndless>.I.SpawnBall();
            FiringNewBall = false;
        }

        UnFreezeBalls();
        UnFreezeLasers();
        UnFreezeRockets();
        Singleton<ArcadeModeEndless>.I.TheBlockGenerator.gameObject.SetActive(true);

        isPaused = false;
        unPausing = false;
    }

    void FreezeBalls()
    {
        // These arrays are kept so that unfreezing acts on the same objects. Each ball is also
        // deactivated, with MinVelocityOverride set while its velocity is zero.
        AllBalls = FindObjectsOfType<BallVelocity>();

        foreach (var item in AllBalls)
        {
            item.MinVelocityOverride = true;
           
            if (BallDictionary.ContainsKey(item))
            {
                BallDictionary[item] = item.Velocity;
            }
            else
            {
                BallDictionary.Add(item, item.Velocity);
            }
            item.Velocity = Vector3.zero;
            item.gameObject.SetActive(false);
        }


    }
    void FreezeLasers()
    {

        AllLasers = FindObjectsOfType<Laser>();

        if (AllLasers.Length > 0)
        {
            // Only one speed is saved, from the first laser, and UnFreezeLasers gives it back to
            // every laser. With no lasers found, nothing changes.
            laserSpeed = AllLasers[0].CurrentSpeed;
            for (int i = 0; i < AllLasers.Length; i++)
            {
                AllLasers[i].CurrentSpeed = 0;

            }
        }
    }
    void FreezeRockets()
    {
        AllRockets = FindObjectsOfType<Rocket>();

        if (AllRockets.Length > 0)
        {
            // Same scheme as lasers: the first rocket's speed is later restored to all rockets.
            rocketSpeed = AllRockets[0].CurrentSpeed;
            for (int i = 0; i < AllRockets.Length; i++)
            {
                AllRockets[i].CurrentSpeed = 0;

            }
        }
    }

    void UnFreezeBalls()
    {

        if (AllBalls.Length > 0)
        {
            foreach (var item in AllBalls)
            {
                item.MinVelocityOverride = false;
                item.gameObject.SetActive(true);
                // Each ball's speed and direction come from BallDictionary, as filled by the last
                // FreezeBalls.
                item.Velocity = BallDictionary[item];
            }
        }
    }
    void UnFreezeLasers()
    {
        for (int i = 0; i < AllLasers.Length; i++)
        {
            AllLasers[i].CurrentSpeed = laserSpeed;

        }

    }
    void UnFreezeRockets()
    {
        for (int i = 0; i < AllRockets.Length; i++)
        {
            AllRockets[i].CurrentSpeed = rocketSpeed;

        }
    }

    void HideWave()
    {
        Singleton<ArcadeMode>.I.CurrentWave.HideBlocks();
    }
    void ShowWave()
    {
        Singleton<ArcadeMode>.I.CurrentWave.ShowBlocks();
    }
}
