using Steamworks;
using UnityEngine;
using System;
using System.Text;
using UnityEngine.SceneManagement;

[DisallowMultipleComponent]
class SteamManager : MonoBehaviour
{
    private static SteamManager s_instance;
    private bool m_bInitialized = false;
    private static bool s_EverInitialized = false;
    private SteamAPIWarningMessageHook_t m_SteamAPIWarningMessageHook;
    private CGameID m_GameID;


    //Callbacks and call results.
    protected Callback<UserStatsReceived_t> m_UserStatsReceived;
    protected Callback<UserAchievementStored_t> m_UserAchievementStored;

    protected CallResult<LeaderboardFindResult_t> m_LeaderboardFindResult;
    protected CallResult<LeaderboardScoresDownloaded_t> m_LeaderboardScoresDownloaded;
    protected CallResult<LeaderboardScoreUploaded_t> m_LeaderboardScoreUploaded;

    private SteamLeaderboard_t m_CurrentLeaderboard;


    //Internal achievement and leaderboard definitions
    private class Achievement_t
    {
        public Achievement m_eAchievementID;
        public string m_strName;
        public string m_strDescription;
        public bool m_bAchieved;

        /// <summary>
        /// Creates an Achievement. You must also add the Steamworks name of your Achievement to the Achievement enum.
        /// </summary>
        public Achievement_t(Achievement achievementID, string name, string desc)
        {
            this.m_eAchievementID = achievementID;
            this.m_strName = name;
            this.m_strDescription = desc;
            this.m_bAchieved = false;
        }
    }
    private Achievement_t[] m_Achievements =
    {
        new Achievement_t(Achievement.ENDLESS_ACHIEVEMENT_01, "Bit Master", "Survive 10 minutes in endless mode with Bit"),
        new Achievement_t(Achievement.ENDLESS_ACHIEVEMENT_02, "Proxy Master", "Survive 10 minutes in endless mode with Proxy"),
        new Achievement_t(Achievement.ENDLESS_ACHIEVEMENT_03, "Max Master", "Survive 10 minutes in endless mode with Max"),
        new Achievement_t(Achievement.ENDLESS_ACHIEVEMENT_04, "Cyberna Master", "Survive 10 minutes in endless mode with Cyberna"),
        new Achievement_t(Achievement.ENDLESS_ACHIEVEMENT_05, "I Have The Power!", "Collect 50 energy orbs in one game"),
        new Achievement_t(Achievement.ENDLESS_ACHIEVEMENT_06, "Demolition Crew", "Destroy 40 blocks at once"),
        new Achievement_t(Achievement.ENDLESS_ACHIEVEMENT_07, "Orb Juggler", "Have 10 orbs in play at once"),
        new Achievement_t(Achievement.ENDLESS_ACHIEVEMENT_08, "Purist", "Survive over 5 minutes without powerups"),
        new Achievement_t(Achievement.ENDLESS_ACHIEVEMENT_09, "Cyberpong Master", "Survive 10 minutes in endless mode with all character"),
        new Achievement_t(Achievement.MULTI_ACHIEVEMENT_01, "Worthy Opponent", "Achieve a 10 hit volley with another player"),
        new Achievement_t(Achievement.MULTI_ACHIEVEMENT_02, "Shutout", "Win a match without your opponent scoring any points")
    };

    private class Leaderboard_t
    {
        public Leaderboard m_eLeaderboardID;
        public string m_strName;

        public Leaderboard_t(Leaderboard leaderboardID, string name)
        {
            this.m_eLeaderboardID = leaderboardID;
            this.m_strName = name;
        }
    }
    /// <summary>
    /// FindLeaderboard sends m_strName to Steam, so "EndlessMode" must match the leaderboard's name
    /// on the backend exactly.
    /// </summary>
    private Leaderboard_t[] m_Leaderboards =
    {
        new Leaderboard_t(Leaderboard.BEST_TIME_ENDLESS, "EndlessMode")
    };


    /// <summary>
    /// All achievement ID's
    /// </summary>
    public enum Achievement : int
    {
        ENDLESS_ACHIEVEMENT_01,
        ENDLESS_ACHIEVEMENT_02,
        ENDLESS_ACHIEVEMENT_03,
        ENDLESS_ACHIEVEMENT_04,
        ENDLESS_ACHIEVEMENT_05,
        ENDLESS_ACHIEVEMENT_06,
        ENDLESS_ACHIEVEMENT_07,
        ENDLESS_ACHIEVEMENT_08,
        ENDLESS_ACHIEVEMENT_09,
        MULTI_ACHIEVEMENT_01,
        MULTI_ACHIEVEMENT_02,
    };

    /// <summary>
    /// All leaderboard ID's
    /// </summary>
    public enum Leaderboard : int
    {
        BEST_TIME_ENDLESS
    };


    public LeaderboardEntry_t[] DownloadedLeaderboardEntries { get; private set; } // will contain downloaded leaderboard entries after DownloadScores calls
    public int[][] DownloadedLeaderboardEntryDetails { get; private set; } // will contain detail data of the downloaded leaderboard entries above; number of detail fields has to be specified in the call that downloaded them
    private int m_ExpectedDetails = 0;

    private static void SteamAPIDebugTextHook(int nSeverity, StringBuilder pchDebugText)
    {
        Debug.LogWarning(pchDebugText);
    }

    /// <summary>
    /// Returns the SteamManager instance. If none currently exists, a new one will be automatically created.
    /// </summary>
    public static SteamManager Instance
    {
        // AddComponent runs Awake at once, and Awake assigns s_instance, so later reads return
        // this same component instead of building another GameObject.
        get { return s_instance ?? new GameObject("SteamManager").AddComponent<SteamManager>(); }
    }

    public static bool Initialized
    {
        // Reading this property creates the manager when none exists, so a false result means
        // Steam failed to start, not that the manager is missing.
        get { return Instance.m_bInitialized; }
    }

    void Awake()
    {
        // A second SteamManager, such as one placed in a later scene, destroys its own GameObject.
        // The first instance remains the only one.
        if (s_instance != null)
        {
            Destroy(gameObject);
            return;
        }
        s_instance = this;

        if (s_EverInitialized)
        {
            // This is almost always an error.
            // The most common case where this happens is when SteamAPI_Init succeeds but pSteamClient is null,
            // but SteamAPI_RestartAppIfNecessary ALSO returns true and actually, when called in OnEnable, always returns TRUE, not the return value of SteamAPI_RestartAppIfNecessery().
            // WHY?
            // I dug a bit into Steamworks and it does not seem to be done on purpose (which IS a bit of a reliefe).
            // In fact, SteamAPI_RestartAppIfNecessary MIGHT actually LEGITIMATELY return false MULTIPLE TIMES in a process lifetime without effecting the API.
            // If you get this error, you are most likely initializing the API from OnEnable instead of from Awake.
            // By moving it up to Awake, Initialize is most likely only ever called once during the process' lifetime.
            throw new System.Exception("Tried to Initialize the SteamAPI twice in one session!");
        }

        // The manager survives scene loads, so its OnDestroy, which shuts the API down, does not
        // run on a scene change.
        DontDestroyOnLoad(gameObject);

        if (!Packsize.Test())
        {
            Debug.LogError("[Steamworks.NET] Packsize Test returned false, the wrong version of Steamworks.NET is being run in this platform.", this);
        }

        if (!DllCheck.Test())
        {
            Debug.LogError("[Steamworks.NET] DllCheck Test returned false, One or more of the Steamworks binaries seems to be the wrong version.", this);
        }

        try
        {
            // If Steam is not running or the game wasn't started through Steam, SteamAPI_RestartAppIfNecessary starts the
            // Steam client and also launches this game again if the User owns it. This can act as a rudimentary form of DRM.

            // Once you get a Steam AppID assigned by Valve, you need to replace AppId_t.Invalid with it and
            // remove steam_appid.txt from the game depot. eg: "(AppId_t)480" or "new AppID_t(480)".
            // See the Valve documentation for more information: https://partner.steamgames.com/doc/sdk/api#initialization_and_shutdown
            if (SteamAPI.RestartAppIfNecessary((AppId_t)462000))
            {
                // A true result means Steam will launch the game itself, so this process quits
                // without calling Init.
                Application.Quit();
                return;
            }
        }
        catch (DllNotFoundException e)
        {
            Debug.LogError("[Steamworks.NET] Could not load [lib]steam_api.dll/so/dylib. It's likely not in the correct location. Refer to the README for more details.\n" + e, this);
            Application.Quit();
            return;
        }

        // Initializes the Steamworks API.
        // If this returns false then this indicates one of the following conditions:
        // [*] The Steam client isn't running. A running Steam client is required to provide implementations of the various Steamworks interfaces.
        // [*] The Steam client couldn't determine the App ID of game. If you're running your application from the executable or debugger directly then you must have a [code-inline]steam_appid.txt[/code-inline] in your game directory next to the executable, with your app ID in it and nothing else.
        // [*] Your application is not running under the same OS user context as the Steam client, such as a different user or administration access level.
        // [*] Ensure that you own a license for the App ID on the currently active Steam account. Your game must show up in your Steam library.
        // [*] Your App ID is not completely set up, i.e. in Release State: Unavailable, or it's missing default packages.
        // Valve's documentation for this is located here:
        // https://partner.steamgames.com/doc/sdk/api#initialization_and_shutdown
        m_bInitialized = SteamAPI.Init();
        // On failure m_bInitialized stays false, so OnEnable, Update and OnDestroy make no Steam
        // calls. s_EverInitialized also stays false, so a later instance may try again.
        if (!m_bInitialized)
        {
            Debug.LogError("[Steamworks.NET] SteamAPI_Init() failed. Refer to Valve's documentation or the comment above this line for more information.", this);

            return;
        }

        s_EverInitialized = true;
    }

    // This should only ever get called on first load and after an Assembly reload, You should never Disable the Steamworks Manager yourself.
    void OnEnable()
    {
        // This restores the static reference when the component still exists but s_instance was
        // reset.
        if (s_instance == null)
        {
            s_instance = this;
        }

        if (!m_bInitialized)
            return;

        // The guard stops the hook from being registered again when OnEnable runs more than once.
        // The field also keeps the delegate referenced while native code holds it.
        if (m_SteamAPIWarningMessageHook == null)
        {
            // Set up our callback to recieve warning messages from Steam.
            // You must launch with "-debug_steamapi" in the launch args to recieve warnings.
            m_SteamAPIWarningMessageHook = new SteamAPIWarningMessageHook_t(SteamAPIDebugTextHook);
            SteamClient.SetWarningMessageHook(m_SteamAPIWarningMessageHook);
        }

        m_GameID = new CGameID(SteamUtils.GetAppID());

        // These are created only after the m_bInitialized check, so none of them exist when Init
        // failed.
        m_UserStatsReceived = Callback<UserStatsReceived_t>.Create(OnUserStatsReceived);
        m_UserAchievementStored = Callback<UserAchievementStored_t>.Create(OnAchievementStored);

        m_LeaderboardFindResult = CallResult<LeaderboardFindResult_t>.Create(OnLeaderboardFindResult);
        m_LeaderboardScoresDownloaded = CallResult<LeaderboardScoresDownloaded_t>.Create(OnLeaderboardScoresDownloaded);
        m_LeaderboardScoreUploaded = CallResult<LeaderboardScoreUploaded_t>.Create(OnLeaderboardScoreUploaded);

        // The reply arrives later through OnUserStatsReceived, driven by RunCallbacks in Update.
        // Until then every m_bAchieved stays false.
        SteamUserStats.RequestCurrentStats();
    }

    // OnApplicationQuit gets called too early to shutdown the SteamAPI.
    // Because the SteamManager should be persistent and never disabled or destroyed we can shutdown the SteamAPI here.
    // Thus it is not recommended to perform any Steamworks work in other OnDestroy functions as the order of execution can not be garenteed upon Shutdown. Prefer OnDisable().
    void OnDestroy()
    {
        // A duplicate that destroyed itself in Awake also reaches OnDestroy. It must neither clear
        // the reference nor shut down the API that the live instance still uses.
        if (s_instance != this)
            return;

        s_instance = null;

        if (!m_bInitialized)
            return;

        SteamAPI.Shutdown();
    }

    void Update()
    {
        if (!m_bInitialized)
            return;

        // Run Steam client callbacks
        SteamAPI.RunCallbacks();
    }

    private void OnUserStatsReceived(UserStatsReceived_t pCallback)
    {
        if (!Initialized)
            return;

        // we may get callbacks for other games' stats arriving, ignore them
        if ((ulong)m_GameID == pCallback.m_nGameID)
        {
            if (EResult.k_EResultOK == pCallback.m_eResult)
            {
                Debug.Log("Received stats and achievements from Steam\n");
                // The loop walks m_Achievements, so an enum value without a table entry is never
                // refreshed from Steam.
                foreach (Achievement_t ach in m_Achievements)
                {
                    // Steam is asked for the enum member's name, e.g. "ENDLESS_ACHIEVEMENT_01", so
                    // renaming a member changes which Steam achievement it maps to. When the
                    // lookup succeeds, the text in m_Achievements is replaced by Steam's "name"
                    // and "desc" attributes.
                    bool bReturnvalue = SteamUserStats.GetAchievement(ach.m_eAchievementID.ToString(), out ach.m_bAchieved);
                    if (bReturnvalue)
                    {
                        ach.m_strName = SteamUserStats.GetAchievementDisplayAttribute(ach.m_eAchievementID.ToString(), "name");
                        ach.m_strDescription = SteamUserStats.GetAchievementDisplayAttribute(ach.m_eAchievementID.ToString(), "desc");
                    }
                    else
                    {
                        Debug.LogWarning("SteamUserStats.GetAchievement failed for Achievement " + ach.m_eAchievementID + "\nIs it registered in the Steam Partner site?");
                    }
                }
            }
            else
            {
                Debug.Log("RequestStats - failed, " + pCallback.m_eResult);
            }
        }
    }

    private void OnAchievementStored(UserAchievementStored_t pCallback)
    {
        // we may get callbacks for other games' stats arriving, ignore them
        if ((ulong)m_GameID == pCallback.m_nGameID)
        {
            // An m_nMaxProgress of zero marks a full unlock. A nonzero value reports progress,
            // e.g. (3,10).
            if (0 == pCallback.m_nMaxProgress)
            {
                Debug.Log("Achievement '" + pCallback.m_rgchAchievementName + "' unlocked!");
            }
            else
            {
                Debug.Log("Achievement '" + pCallback.m_rgchAchievementName + "' progress callback, (" + pCallback.m_nCurProgress + "," + pCallback.m_nMaxProgress + ")");
            }
        }
    }

    private void OnLeaderboardFindResult(LeaderboardFindResult_t pCallback, bool bIOFailure)
    {
        // On failure the handle is reset to its default, whose m_SteamLeaderboard is 0.
        // UploadScore and DownloadScores treat 0 as "no current leaderboard" and return false.
        if (pCallback.m_bLeaderboardFound != 0 && !bIOFailure)
        {
            Debug.Log("Setting current leaderboard to: " + pCallback.m_hSteamLeaderboard);
            m_CurrentLeaderboard = pCallback.m_hSteamLeaderboard;
        }
        else
        {
            Debug.LogError("LeaderboardFind failed");
            m_CurrentLeaderboard = new SteamLeaderboard_t();
        }

    }

    private void OnLeaderboardScoresDownloaded(LeaderboardScoresDownloaded_t pCallback, bool bIOFailure)
    {
        // On failure both arrays stay null, as DownloadScores left them, so null means either no
        // result yet or a failed download.
        if (pCallback.m_hSteamLeaderboard.m_SteamLeaderboard != 0 && !bIOFailure)
        {
            // m_cEntryCount may be zero, which gives empty arrays rather than null.
            DownloadedLeaderboardEntries = new LeaderboardEntry_t[pCallback.m_cEntryCount];
            DownloadedLeaderboardEntryDetails = new int[pCallback.m_cEntryCount][];

            for (int i = 0; i < pCallback.m_cEntryCount; i++)
            {
                // Each row gets m_ExpectedDetails ints, taken from the details argument of the
                // latest DownloadScores call. With the default of 0, every row is an empty array.
                DownloadedLeaderboardEntryDetails[i] = new int[m_ExpectedDetails];
                SteamUserStats.GetDownloadedLeaderboardEntry(pCallback.m_hSteamLeaderboardEntries, i, out DownloadedLeaderboardEntries[i], DownloadedLeaderboardEntryDetails[i], m_ExpectedDetails);
            }
        }
    }
    private void OnLeaderboardScoreUploaded(LeaderboardScoreUploaded_t pCallback, bool bIOFailure)
    {
        if (pCallback.m_bSuccess != 0 && !bIOFailure)
        {
            Debug.Log("Score uploaded to Steam.");
        }
        else
        {
            Debug.LogError("Failed to upload score to Steam.");
        }
    }

    /// <summary>
    /// This is a linear search over the fixed table. It returns null for an enum value that has no
    /// entry.
    /// </summary>
    private Achievement_t GetAchievementByID(Achievement achievement)
    {
        foreach (Achievement_t a in m_Achievements)
        {
            if (a.m_eAchievementID == achievement)
            {
                return a;
            }
        }
        return null;
    }

    /// <summary>
    /// The cached flag changes immediately. StoreStats sends the change, and its confirmation
    /// arrives later through OnAchievementStored.
    /// </summary>
    private void UnlockAchievement(Achievement_t achievement)
    {
        achievement.m_bAchieved = true;

        SteamUserStats.SetAchievement(achievement.m_eAchievementID.ToString());
        SteamUserStats.StoreStats();
    }

    private void ClearAchievement(Achievement_t achievement)
    {
        achievement.m_bAchieved = false;

        SteamUserStats.ClearAchievement(achievement.m_eAchievementID.ToString());
        SteamUserStats.StoreStats();
    }

    private Leaderboard_t GetLeaderboardByID(Leaderboard leaderboard)
    {
        foreach (Leaderboard_t l in m_Leaderboards)
        {
            if (l.m_eLeaderboardID == leaderboard)
            {
                return l;
            }
        }
        return null;
    }

    //
    //PUBLIC METHODS
    //

    /// <summary>
    /// Steam username of the user
    /// </summary>
    public string GetUsername()
    {
        return SteamFriends.GetPersonaName();
    }
    /// <summary>
    /// Steam username of the player with given SteamID
    /// </summary>
    public string GetUsername(CSteamID playerID)
    {
        return SteamFriends.GetFriendPersonaName(playerID);
    }

    /// <summary>
    /// SteamID of the user. SteamIDs are unique 64-bit tokens that identify a user account
    /// </summary>
    public CSteamID GetSteamID()
    {
        return SteamUser.GetSteamID();
    }

    /// <summary>
    /// Makes the call for Steam to unlock an achievement. You must have set Steamworks name of the achievement to its entry in the Achievement enum
    /// </summary>
    public void UnlockAchievement(Achievement achievement)
    {
        Achievement_t a = GetAchievementByID(achievement);
        if (a != null)
        {
            UnlockAchievement(a);
        }
        else
            Debug.LogError("Achievement not found:" + achievement);
    }

    /// <summary>
    /// Makes the call for Steam to clear an achievement
    /// </summary>
    public void ClearAchievement(Achievement achievement)
    {
        Achievement_t a = GetAchievementByID(achievement);
        if (a != null)
        {
            // An unknown ID is only logged, both here and in UnlockAchievement, and Steam is not
            // called.
            ClearAchievement(a);
        }
        else
            Debug.LogError("Achievement not found:" + achievement);
    }

    /// <summary>
    /// Tells you if a given achievement has been unlocked yet.
    /// </summary>
    public bool CheckAchievmentUnlocked(Achievement achievement)
    {
        Achievement_t a = GetAchievementByID(achievement);
        if (a.m_bAchieved)
            return true;
        return false;
    }

    /// <summary>
    /// Makes the call for Steam to find a leaderboard you've defined in the Leaderboards enum on Steam's backend. After receiving the returned SteamLeaderboard_t object, SteamManager will set the current leaderboard for you.
    /// </summary>
    public void FindLeaderboard(Leaderboard leaderboard)
    {
        Leaderboard_t lb = GetLeaderboardByID(leaderboard);
        if (lb != null)
        {
            // The found handle is applied in OnLeaderboardFindResult, not here, so the current
            // leaderboard is unchanged until that callback runs.
            SteamAPICall_t steamAPICall = SteamUserStats.FindLeaderboard(lb.m_strName);
            m_LeaderboardFindResult.Set(steamAPICall);
        }
        else
            Debug.LogError("Leaderboard not found (callback ignored):" + leaderboard);
    }

    /// <summary>
    /// Finds or creates the named leaderboard; once the result arrives, it becomes the current leaderboard.
    /// </summary>
    public void FindOrCreateLeaderboard(string leaderboardName, ELeaderboardSortMethod sortMethod = ELeaderboardSortMethod.k_ELeaderboardSortMethodDescending, ELeaderboardDisplayType displayType = ELeaderboardDisplayType.k_ELeaderboardDisplayTypeNumeric)
    {
        // This shares m_LeaderboardFindResult with FindLeaderboard, so either call's result
        // becomes the current leaderboard.
        SteamAPICall_t steamAPICall = SteamUserStats.FindOrCreateLeaderboard(leaderboardName, sortMethod, displayType);
        m_LeaderboardFindResult.Set(steamAPICall);
    }

    /// <summary>
    /// Upload a new leaderboard score for the current user. Returns true if there is a current leaderboard to upload to.
    /// </summary>
    public bool UploadScore(int score, ELeaderboardUploadScoreMethod method = ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest, int[] scoreDetails = null, int scoreDetailsCount = 0)
    {
        // Steam is not called until a find has succeeded. With KeepBest, Steam keeps only the
        // user's best score according to the board's sort order.
        if (m_CurrentLeaderboard.m_SteamLeaderboard == 0)
            return false;
        SteamAPICall_t steamAPICall = SteamUserStats.UploadLeaderboardScore(m_CurrentLeaderboard, method, score, scoreDetails, scoreDetailsCount);
        m_LeaderboardScoreUploaded.Set(steamAPICall);
        return true;
    }

    /// <summary>
    /// Downloads scores and usernames from current leaderboard. Call FindLeaderboard to set your current leaderboard.
    /// </summary>
    public bool DownloadScores(ELeaderboardDataRequest dataRequest = ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobalAroundUser, int rangeStart = -4, int rangeEnd = 5, int details = 0)
    {
        // The results are cleared and the detail count is stored before the leaderboard check, so
        // a false return still leaves both properties null.
        DownloadedLeaderboardEntries = null;
        DownloadedLeaderboardEntryDetails = null;
        m_ExpectedDetails = details;

        if (m_CurrentLeaderboard.m_SteamLeaderboard == 0)
            return false;
        // The default range of -4..5 around the user asks for up to ten rows: four above the user,
        // the user, and five below.
        SteamAPICall_t steamAPICall = SteamUserStats.DownloadLeaderboardEntries(m_CurrentLeaderboard, dataRequest, rangeStart, rangeEnd);
        m_LeaderboardScoresDownloaded.Set(steamAPICall);

        return true;
    }
}
