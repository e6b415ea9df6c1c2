/*
 * Drives the endless-mode screen: the start menu, the countdown that hands control to
 * ArcadeModeEndless, a running clock of play time, the power-up icon and bars, and the game-over
 * sequence. Start shows the menu and loads the chosen avatar, which also sets m_PlayerID for the
 * leaderboard and achievements. The start button clears TouchPadMenu.UsedPowerUp and runs the
 * countdown, which calls InitGame before it and StartGame after it. ShowGameOverMenuWithDelay
 * saves and uploads the time in milliseconds and fills the player's leaderboard row. It then
 * checks the time achievements and only after that shows the game-over menu.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ArcadeUIManagerEndless : Singleton<ArcadeUIManagerEndless> {

	/// <summary>
	/// Minutes, seconds and milliseconds, each zero-padded; filled by FormatedWaveTime.
	/// </summary>
	public const string TIME_FORMAT = "{0:D2}:{1:D2}.{2:D3}";
	private const float TIME_BEFORE_COUNTDOWN = 2.5f;
	private const float GAMEOVER_DELAY = 3f;
	/// <summary>
	/// Spacing in world units between uses bars along x; bar n sits n times this far from
	/// PowerUpBarAnchor.
	/// </summary>
	private const float PUUSES_BAR_OFFSET = 1f;
    /// <summary>
    /// Clip names on PowerUpIcon; DisplayPowerUp compares the current clip name with these to pick
    /// which one to play.
    /// </summary>
    private const string POWERUP_ICON_IN = "in";
	private const string POWERUP_ICON_OUT = "out";

	public GameObject StartMenu;
	public int CountDownBeforeWave = 3;
	public GameObject GameOverMenu;
	public GameObject NumberAnimation;
	public GameObject PowerUpBarPrefab;
	public GameObject TooFast;
	[HideInInspector]
	public TextMesh WaveTimerText;

	public Animation WaveClearAnimation;
	public Animation WinAnimation;
	public Animation LoseAnimation;

    public Animation PowerUpIcon;
    public Material UIAvatarDisplay;
    public Material UIPowerupDisplay;

	public List<GameObject> NumberPrefabs;
	private List<GameObject> PowerUpUsesBars;

	public Transform PowerUpBarAnchor;

	/// <summary>
	/// Seconds played in this run; converted to milliseconds for the leaderboard and compared with
	/// 300 and 600 for achievements.
	/// </summary>
	public float CurrentPlayTime = 0;
	public EnergyUI[] EnergyUI;
	public LeaderboardRowEndgame YourLeaderboardRow;

	/// <summary>
	/// Set by TimedBar and cleared by ClearAllBars; while true, Update keeps looking up the left
	/// paddle's active power-up until it gets one.
	/// </summary>
	private bool TimeBarActive = false;
	private Transform TimeBar = null;
	private PaddlePowerUp ActivePUref;

	private float ballWidth = 1.5f;

	// Who are you playing as?
	private uint m_PlayerID = 1;

	// Use this for initialization
	void Start () 
	{
		ShowStartMenu();
		// If no chosen player is stored, m_PlayerID keeps its default of 1 and the avatar material
		// is left unchanged.
		DisplayAvatar();
		// Collects the EnergyUI objects present when Start runs; ones created later are not in
		// this array.
		EnergyUI = GameObject.FindObjectsOfType<EnergyUI>();
	}


	// Update is called once per frame
	void Update () 
	{
		// WAVE TIMER LOGIC HERE
		if((Singleton<ArcadeModeEndless>.I.InGame()) && (!Singleton<PauseMenuSinglePlayer>.I.isPaused))
		{
			// Frames that are paused or outside the game add nothing, so the clock holds still
			// through menus.
			CurrentPlayTime += Time.deltaTime;
		}
		// Update display timer if it has changed.
		WaveTimerText.text = FormatedWaveTime(CurrentPlayTime);


		// TIMED POWERUP BAR LOGIC
		if((TimeBarActive) && (ActivePUref == null))
		{
			// The lookup repeats each frame while the paddle reports none and stops once a
			// reference is held; ClearAllBars drops it so the next timed power-up is fetched
			// again.
			ActivePUref = GetActivePowerUp();
		}
	}


	public void ShowStartMenu()
	{
		StartMenu.SetActive(true);
	}

	public void StartButtonClicked()
	{
		// Cleared at each start so the five-minute no-power-up achievement in CheckTimeAchievment
		// judges this run only.
		TouchPadMenu.UsedPowerUp = false;
		MenuManager.Instance.SetMenuState(false);
		StartMenu.SetActive(false);
		StartCoroutine(NumberAnimationPlay());
	}

	public void PlayNextLevelButtonClicked()
	{
		GameOverMenu.SetActive(false);
	}

	public void ReplayButtonClicked()
	{
		SetGameOverMenu(false, false);
	}

	public void WarnTooFast()
	{
		TooFast.SetActive(true);
		// The warning hides itself after one play of its animation clip.
		StartCoroutine(TempTurnOff( TooFast, TooFast.GetComponent<Animation>().clip.length));
	}

	IEnumerator TempTurnOff(GameObject go, float time)
	{
		yield return new WaitForSeconds(time);
		go.SetActive(false);
	}


	IEnumerator NumberAnimationPlay()
	{
		// The game is set up before the countdown shows, and StartGame runs only after the
		// countdown clip's full length has passed.
		Singleton<ArcadeModeEndless>.I.InitGame();
		
		NumberAnimation.SetActive(true);
		
		Singleton<AudioManager>.I.PlaySFX("Audio/Sfx/DorreZa/CP_SFX_StartCountdown");
		yield return new WaitForSeconds(NumberAnimation.GetComponent<Animation>().clip.length);
		
		NumberAnimation.SetActive(false);

		Singleton<ArcadeModeEndless>.I.StartGame();
	}


	// When exiting level (ie die), play the animation.
	public void ShowGameOverMenuWithAnim()
	{
		LoseAnimation.Play();
		GameOverMenu.SetActive(true);
	}

	public void SetGameOverMenu(bool show, bool win)
	{
		GameOverMenu.SetActive(show);
	}

	public IEnumerator ShowGameOverMenuWithDelay()
	{
		LoseAnimation.Play(); // using the lose animation for both win and lose for now.
		// Yielding the nested coroutine makes this wait for the whole save, upload and rank
		// lookup, at least three seconds of fixed waits, before achievements and the menu.
		// Example: 75.5 s played gives a score of 75500.
		yield return LoadLeaderboards(m_PlayerID, (int)(CurrentPlayTime*1000.0f) );

		CheckTimeAchievment();

		GameOverMenu.SetActive(true);
	}

	/// <summary>
	/// Saves the run locally, uploads it to the best-time board, then reads back the player's own
	/// entry for its global rank. Each Steam step is tried up to ten times with short waits, and a
	/// step that never succeeds only logs. If no entry arrives, the row shows global rank 0.
	/// </summary>
	IEnumerator LoadLeaderboards(uint playerID, int msClear)
	{
		int global = 0;
		int local = LocalLeaderboard.SaveEntry(PlayerPrefs.GetString("player_name"), 
		                                       (int)playerID, 
		                                       msClear);
		SteamManager.Instance.FindLeaderboard(SteamManager.Leaderboard.BEST_TIME_ENDLESS);

		yield return new WaitForSeconds(0.5f);
		// Upload score to leaderboard
		int attempts = 0;
		int[] details = { (int) playerID };
		while (attempts < 10)
		{
			// KeepBest leaves the stored score in place when this run is not better; the player ID
			// goes along as the entry's detail data.
			if (SteamManager.Instance.UploadScore(msClear, Steamworks.ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest, details, details.Length))
			{	
				Debug.Log("Uploading score..");
				break;
			}
			yield return new WaitForSeconds(0.1f);
			attempts++;
		}
		if (attempts == 10){
			Debug.LogError("Failed to upload score!");
		}
		
		yield return new WaitForSeconds(1.5f);
		
		// Download own score (determines rank)
		attempts = 0;
		while (attempts < 10)
		{
			// Asks only for the user's own entry (range 0 to 0 around the user), so element 0 of
			// the downloaded entries is this player.
			if (SteamManager.Instance.DownloadScores(Steamworks.ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobalAroundUser, 0, 0, 1))
			{
				Debug.Log("Downloading scores..");
				break;
			}
			yield return new WaitForSeconds(0.15f);
			attempts++;
		}
		if (attempts == 10){
			Debug.LogError("Failed to download scores!");
		}
		
		yield return new WaitForSeconds(1f);
		
		// Search for and Render own entry
		attempts = 0;
		while (attempts < 10)
		{
			// The result is read by polling SteamManager's downloaded entries, up to ten times 0.1
			// s apart.
			if (SteamManager.Instance.DownloadedLeaderboardEntries != null 
			    && SteamManager.Instance.DownloadedLeaderboardEntries.Length > 0)
			{
				Steamworks.LeaderboardEntry_t entry = SteamManager.Instance.DownloadedLeaderboardEntries[0];
				int entryPlayerID = SteamManager.Instance.DownloadedLeaderboardEntryDetails[0][0];
				global = entry.m_nGlobalRank;
				break;
			}
			yield return new WaitForSeconds(0.1f);
			attempts++;
		}
		if (attempts == 10){
			Debug.Log("Scores are null!");
		}

		YourLeaderboardRow.Initialize(playerID,
		                              msClear,
		                              PlayerPrefs.GetString("player_name"),
		                              global,
		                              local);
	}

	/// <summary>
	/// Converts seconds through a TimeSpan: 75.5 s gives 75500 ms, shown as "01:15.500". Only the
	/// minutes component is shown, so at one hour the display wraps back to "00:00.000".
	/// </summary>
	private string FormatedWaveTime(float currentPlayTime)
	{
		int ms = (int)(currentPlayTime * 1000);
		
		System.TimeSpan ts = new System.TimeSpan(0,0,0,0,ms);
		return string.Format(TIME_FORMAT, ts.Minutes, ts.Seconds, ts.Milliseconds);
	}

	private void DisplayAvatar()
	{
		if (Datastore.Has("chosen_playerID")) {
			m_PlayerID = (uint)Datastore.Get<int> ("chosen_playerID");
			Texture t = Resources.Load<Texture> (AvatarUtils.GetAvatarIconPath(m_PlayerID, true) );	// get the icon for the "chosen" avatar
			UIAvatarDisplay.mainTexture = t;
		}
	}

	/// <summary>
	/// Null means no power-up is held, and the icon plays its out clip if its current clip is the
	/// in clip. Otherwise the in clip plays if the current clip is the out clip.
	/// </summary>
	public void DisplayPowerUp(PaddlePowerUp powerUp)
	{
		// If no powerup has been picked up, then make the icon display go away.
		if(powerUp == null)
		{
			// Plays the out animation only when the icon is currently set to the in clip.
			if( PowerUpIcon.clip.name == POWERUP_ICON_IN)
			{
				PowerUpIcon.Play(POWERUP_ICON_OUT);
			}
			return;
		}


        UIPowerupDisplay.mainTexture = null;
		
		// If powerup icon animation is in the 'out' position, then play the 'in', else leave it.
        if (PowerUpIcon.clip.name == POWERUP_ICON_OUT)
		{
            PowerUpIcon.Play(POWERUP_ICON_IN);
		}
	}

	/// <summary>
	/// A timed power-up gets a single bar object; a use-count power-up gets an empty list that
	/// UsesBarMod then fills with one bar per use.
	/// </summary>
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
		PowerUpUsesBars = new List<GameObject>();
	}

	private void SpawnUseBar(int index)
	{
		// Example: index 2 spawns at the anchor plus 2 units on x.
		GameObject bar = Instantiate(PowerUpBarPrefab, PowerUpBarAnchor.position + new Vector3(PUUSES_BAR_OFFSET * index, 0, 0), Quaternion.identity);
		PowerUpUsesBars.Add(bar);
	}

	// This gets called everytime a use is consumed.
	public void UsesBarMod(bool increment)
	{
		// Increment appends a bar at the next free slot; otherwise the last-spawned bar is
		// destroyed, so bars are added and removed at the right end. Nothing happens until UsesBar
		// has created the list.
		if(PowerUpUsesBars != null)
		{
			if(increment)
			{
				SpawnUseBar(PowerUpUsesBars.Count);
			}
			else
			{
				Destroy(PowerUpUsesBars[PowerUpUsesBars.Count - 1]);
				PowerUpUsesBars.RemoveAt(PowerUpUsesBars.Count - 1);
			}
		}
	}

	/// <summary>
	/// Destroys both kinds of bar and resets the timed state, so either bar type can be created
	/// fresh afterwards.
	/// </summary>
	public void ClearAllBars()
	{
		if(PowerUpUsesBars != null)
		{
			for(int i = 0; i<PowerUpUsesBars.Count; i++)
			{
				Destroy(PowerUpUsesBars[i]);
			}
			PowerUpUsesBars.Clear();
		}

		if(TimeBar != null) {
			Destroy(TimeBar.gameObject);
		}

		TimeBar = null;
		TimeBarActive = false;
		ActivePUref = null;
	}


	// Retrieving PaddlePowerup info from LEFT PADDLE
	private PaddlePowerUp GetActivePowerUp()
	{
		return Singleton<ArcadeModeEndless>.I.m_PC.GetLeftPaddle().ActivePowerUp;
	}


	private void CheckTimeAchievment()
	{
		// The achievement unlocked depends on which of player IDs 1 to 4 was chosen; any other ID
		// unlocks none.
		if (CurrentPlayTime > 600) { // 10 min
			switch (m_PlayerID) {
			case 1:
				SteamManager.Instance.UnlockAchievement(SteamManager.Achievement.ENDLESS_ACHIEVEMENT_01);
				break;

			case 2:
				SteamManager.Instance.UnlockAchievement(SteamManager.Achievement.ENDLESS_ACHIEVEMENT_02);
				break;

			case 3:
				SteamManager.Instance.UnlockAchievement(SteamManager.Achievement.ENDLESS_ACHIEVEMENT_03);
				break;

			case 4:
				SteamManager.Instance.UnlockAchievement(SteamManager.Achievement.ENDLESS_ACHIEVEMENT_04);
				break;
			}
		}

		if ((CurrentPlayTime > 300) && (!TouchPadMenu.UsedPowerUp)) { // 5 min
			SteamManager.Instance.UnlockAchievement(SteamManager.Achievement.ENDLESS_ACHIEVEMENT_08);
		}

		CheckMasterAchievment();
	}

	/// <summary>
	/// Grants achievement 09 once all four per-player ten-minute achievements are unlocked,
	/// including ones earned in earlier runs.
	/// </summary>
	private void CheckMasterAchievment()
	{
		if (SteamManager.Instance.CheckAchievmentUnlocked(SteamManager.Achievement.ENDLESS_ACHIEVEMENT_01) &&
		    SteamManager.Instance.CheckAchievmentUnlocked(SteamManager.Achievement.ENDLESS_ACHIEVEMENT_02) &&
		    SteamManager.Instance.CheckAchievmentUnlocked(SteamManager.Achievement.ENDLESS_ACHIEVEMENT_03) &&
		    SteamManager.Instance.CheckAchievmentUnlocked(SteamManager.Achievement.ENDLESS_ACHIEVEMENT_04)) {
			SteamManager.Instance.UnlockAchievement(SteamManager.Achievement.ENDLESS_ACHIEVEMENT_09);
		}
	}
}
