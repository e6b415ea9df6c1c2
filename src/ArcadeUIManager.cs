/*
 * Drives the arcade HUD and menus from the state of ArcadeMode. Update adds frame time to
 * CurrentPlayTime while a wave is playing and redraws the timer text every frame. The start button
 * and the wave start both play the number animation for its clip length and then call
 * StartLevelWaves. It also lays out the per-wave ball icons, plays the win, lose and wave-cleared
 * animations, and sets the avatar portrait from the saved player choice. It manages the power-up
 * icon and its bars of uses: bars are created through DisplayPowerUp and UsesBarMod, and removed
 * through UsesBarMod and ClearAllBars.
 */
using UnityEngine;
using System.Collections;

public class ArcadeUIManager : Singleton<ArcadeUIManager>
{
    public GameObject StartMenu;
    public GameObject GameOverMenu;   
    public GameObject BallUIPOS;
    public GameObject NumberAnimation;   
    public GameObject UIBallPrefab;   
    public GameObject NextLevelButton;
    public GameObject PowerUpBarPrefab;
    public GameObject TooFast;

    public Material UIAvatarDisplay;
    public Material UIPowerupDisplay;

    /// <summary>
    /// Seconds that StartWave waits before the number animation starts.
    /// </summary>
    private const float TIME_BEFORE_COUNTDOWN = 2.5f;
    public int CountDownBeforeWave = 3;
    /// <summary>
    /// Seconds between the lose animation starting and the game-over menu appearing.
    /// </summary>
    private const float GAMEOVER_DELAY = 3.0f;

    /// <summary>
    /// Horizontal spacing between the bars of uses, in world units.
    /// </summary>
    private const float PUUSES_BAR_OFFSET = 1;

    /// <summary>
    /// Horizontal spacing of the ball icons laid out by ShowBallUI.
    /// </summary>
    private float ballWidth = 1.5f;

    public System.Collections.Generic.List<GameObject> NumberPrefabs;
    
    [HideInInspector]public System.Collections.Generic.List<GameObject> BallUI;
    public TextMesh WaveTimerText;
    public Animation WaveClearAnimation;
    public Animation WinAnimation;
    public Animation LoseAnimation;
    public Animation PowerUpIcon;
    public Transform PowerUpBarAnchor;

    private const string POWERUP_ICON_IN = "in";
    private const string POWERUP_ICON_OUT = "out";

    public float CurrentPlayTime;
    public EnergyUI[] EnergyUI;

    System.Collections.Generic.List<GameObject> PowerUpUsesBars;

    private Energy playerEnergy;

    private bool TimeBarActive;
    private Transform TimeBar;
    private PaddlePowerUp ActivePUref;

    void Start()
    {
        ShowStartMenu();
        DisplayAvatar();
        // Replaces the Inspector array with every EnergyUI found in the scene.
        EnergyUI = FindObjectsOfType<EnergyUI>();
    }
    void Update()
    {
        if (Singleton<ArcadeMode>.I.PlayingWave)
        {
            CurrentPlayTime += Time.deltaTime;
        }

        WaveTimerText.text = FormatedWaveTime(CurrentPlayTime);

        // While a timed bar is active, the left paddle's power-up is fetched each frame until one
        // is found; ClearAllBars resets both fields.
        if (TimeBarActive && ActivePUref == null)
        {
            ActivePUref = GetActivePowerUp();
        }
    }

    public void ShowStartMenu()
    {
        StartMenu.SetActive(true);
    }
    /// <summary>
    /// The menu is hidden only after the number animation finishes, which is also after
    /// StartLevelWaves has been called.
    /// </summary>
    public IEnumerator StartButtonClicked(BoxCollider buttonCollider)
    {
        MenuManager.Instance.SetMenuState(false);
        yield return StartCoroutine(NumberAnimationPlay());
        StartMenu.SetActive(false);
    }

    public void PlayNextLevelButtonClicked()
    {
        GameOverMenu.SetActive(false);
    }

    public void ReplayButtonClicked()
    {
        SetGameOverMenu(false, false);
    }

    public void StartWave()
    {
        StartCoroutine(WaveCountDownWithDelay());
    }

    public void ShowWaveClearedUI()
    {
       WaveClearAnimation.Play();
    }

    public void ShowLevelCompleteUI()
    {
        WinAnimation.Play();
    }  

    public void WarnTooFast()
    {
        TooFast.SetActive(true);
        // The warning hides itself after one length of its own animation clip.
        StartCoroutine(TempTurnOff(TooFast, TooFast.GetComponent<Animation>().clip.length));
    }

    IEnumerator TempTurnOff(GameObject go, float time)
    { 
        yield return new WaitForSeconds(time);
        go.SetActive(false);
    }

    IEnumerator WaveCountDownWithDelay()
    {
        yield return new WaitForSeconds(TIME_BEFORE_COUNTDOWN);
        yield return StartCoroutine(NumberAnimationPlay());
    }

    IEnumerator WaveCountDown()
    {
        // Waits one second per count before starting the waves, which is three seconds with the
        // default.
        int LoopCounter = CountDownBeforeWave;
        int tempCounter = CountDownBeforeWave;
        for (int i = 0; i < LoopCounter; i++)
        {
            yield return new WaitForSeconds(1.0f);
            tempCounter--;
        }
        Singleton<ArcadeMode>.I.StartLevelWaves();
    }

    IEnumerator NumberAnimationPlay()
    {
        NumberAnimation.SetActive(true);
        yield return new WaitForSeconds(NumberAnimation.GetComponent<Animation>().clip.length);
        NumberAnimation.SetActive(false);
        Singleton<ArcadeMode>.I.StartLevelWaves();
    }

    public void ShowBallUI()
    {
        for (int i = 0; i < Singleton<ArcadeScoreManager>.I.NumberOfBallsPerWave;i++)
        {
            // Icons are placed leftward from BallUIPOS in ballWidth steps: with 1.5, the first
            // sits 1.5 units left of it and the third sits 4.5 units left.
            GameObject ball = Instantiate(UIBallPrefab, BallUIPOS.transform.position-new Vector3(ballWidth*(i+1),0,0), Quaternion.identity);
            BallUI.Add(ball);
        }
        // Showing the icons also restarts the play timer.
        CurrentPlayTime = 0;
    }
    public void ClearBalls()
    {
        // Removes the icon added last, which is the one farthest left; the list must not be empty.
        Destroy(BallUI[BallUI.Count-1]);
        BallUI.RemoveAt(BallUI.Count-1);
    }

    public void ClearAllBalls()
    {
        foreach (var ball in BallUI)
        {
            Destroy(ball);
        }  
        BallUI.Clear();
    }

    public void ShowGameOverMenuWithAnim()
    {
        LoseAnimation.Play();
        GameOverMenu.SetActive(true);
    }
    
    public void SetGameOverMenu(bool show,bool win)
    {
        GameOverMenu.SetActive(show);

        // The Next Level button changes only when ArcadeMode reports a next level; otherwise it
        // keeps whatever state it had.
        if(Singleton<ArcadeMode>.I.CheckIfNextLevel())
        {
            if(win)
            {
                NextLevelButton.SetActive(true);
            }
            else
            {
                NextLevelButton.SetActive(false);
            }
        }
    } 
    
    public IEnumerator ShowGameOverMenuWithDelay()
    {
        LoseAnimation.Play();

        yield return new WaitForSeconds(GAMEOVER_DELAY);

        GameOverMenu.SetActive(true);
    }

    /// <summary>
    /// Formats seconds as mm:ss:hh. For 75.25 this gives "01:15:25", the last field being
    /// hundredths taken from (t*100)%100, at most 99 as the seconds are not rounded up.
    /// </summary>
    private string FormatedWaveTime(float currentPlayTime)
    {
        // Minutes are not wrapped into hours, so 3700 seconds gives "61:40:00".
        string min = Mathf.Floor(currentPlayTime / 60).ToString("00");
        string seconds = Mathf.Floor(currentPlayTime % 60).ToString("00");
        string millisec = Mathf.Min((currentPlayTime * 100) % 100, 99f).ToString("00");
        return min + ":" + seconds + ":" + millisec;
    }

    void DisplayAvatar()
    {
        // Without a saved choice, the material's texture is left as it is.
        if(Datastore.Has("chosen_playerID"))
        {
            int chosenAvatarID = Datastore.Get<int>("chosen_playerID");

            Texture avatarTexture = null;
            switch(chosenAvatarID)
            {
                case 1:
                    avatarTexture = Resources.Load("Avatar/Portraits/AVATAR001_win") as Texture;
                break;
                case 2:
                   avatarTexture = Resources.Load("Avatar/Portraits/AVATAR002_win") as Texture;
                break;
                case 3:
                   avatarTexture = Resources.Load("Avatar/Portraits/AVATAR003_win") as Texture;
                break;
                case 4:
                   avatarTexture = Resources.Load("Avatar/Portraits/AVATAR004_win") as Texture;
                break;
                // IDs other than 1 to 4 fall back to the first portrait.
                default:
                    avatarTexture = Resources.Load("Avatar/Portraits/AVATAR001_win") as Texture;
                break;
            }
            UIAvatarDisplay.mainTexture = avatarTexture;
        }
    }

    public void DisplayPowerUp(PaddlePowerUp powerUp)
    {
        // A null power-up hides the icon when the current clip is "in".
        if(powerUp == null)
        {
            if(PowerUpIcon.clip.name == POWERUP_ICON_IN)
            {
                PowerUpIcon.Play(POWERUP_ICON_OUT);
            }
            return;
        }
        // The displayed power-up texture is cleared for any non-null power-up.
        UIPowerupDisplay.mainTexture = null;

        // Plays the in clip when the icon's clip is out; otherwise it starts a fresh list for the
        // bars of uses.
        if(PowerUpIcon.clip.name == POWERUP_ICON_OUT )
        {
            PowerUpIcon.Play(POWERUP_ICON_IN);
        }
        else
        {
            CreateBarIndicator(false);
        }  
    }

    private void CreateBarIndicator(bool timed)
    {
        if(timed)
        {
            TimedBar();
        }
        else
        {
            UsesBar();
        }
    }

    private void TimedBar()
    {
        TimeBarActive = true;

        GameObject bar = Instantiate(PowerUpBarPrefab, PowerUpBarAnchor.position, Quaternion.identity);
        TimeBar = bar.transform;
    }

    private void UsesBar()
    {
        // Starts an empty list; until this has run, UsesBarMod has no list and does nothing.
        PowerUpUsesBars = new System.Collections.Generic.List<GameObject>();
    }

    private void SpawnUseBar(int index)
    {
        // Each bar is offset by its index times PUUSES_BAR_OFFSET, so with 1 the bar at index 2
        // sits 2 units right of the anchor.
        GameObject bar = Instantiate(PowerUpBarPrefab, PowerUpBarAnchor.position+new Vector3(PUUSES_BAR_OFFSET * index, 0, 0), Quaternion.identity);
        PowerUpUsesBars.Add(bar);
    }

    public void UsesBarMod(bool increment)
    {
        if(PowerUpUsesBars!= null)
        {
            if(increment)
            {
                // Using the current count as the index places the new bar to the right of the last
                // one.
                SpawnUseBar(PowerUpUsesBars.Count);
            }
            else
            {
                // Removes the most recent bar; the list must hold at least one.
                Destroy(PowerUpUsesBars[PowerUpUsesBars.Count - 1]);
                PowerUpUsesBars.RemoveAt(PowerUpUsesBars.Count - 1);
            }
        }
    }

    /// <summary>
    /// Destroys the bar objects and empties the list, so new bars start at the anchor again.
    /// </summary>
    public void ClearAllBars()
    {
        if(PowerUpUsesBars != null)
        {
            for(int i = 0; i< PowerUpUsesBars.Count;i++)
            {
                Destroy(PowerUpUsesBars[i]);
            }
            PowerUpUsesBars.Clear();
        }

        if(TimeBar != null)
        {
            Destroy(TimeBar.gameObject);
        }

        // Clearing the flag stops Update from polling for an active power-up.
        TimeBar = null;
        TimeBarActive = false;
        ActivePUref = null;
    }

    private PaddlePowerUp GetActivePowerUp()
    {
        // Only the left paddle is read.
        return Singleton<ArcadeMode>.I.m_PC.GetLeftPaddle().ActivePowerUp;
    }

}
