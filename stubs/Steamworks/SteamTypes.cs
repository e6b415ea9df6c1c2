// Stand-in for Steamworks.NET's id handles, enums and callback structs that the scripts use.
namespace Steamworks
{
    public enum EResult
    {
        k_EResultOK = 1,
    }

    public enum ELeaderboardSortMethod
    {
        k_ELeaderboardSortMethodAscending = 1,
        k_ELeaderboardSortMethodDescending = 2,
    }

    public enum ELeaderboardDisplayType
    {
        k_ELeaderboardDisplayTypeNumeric = 1,
    }

    public enum ELeaderboardUploadScoreMethod
    {
        k_ELeaderboardUploadScoreMethodKeepBest = 1,
        k_ELeaderboardUploadScoreMethodForceUpdate = 2,
    }

    public enum ELeaderboardDataRequest
    {
        k_ELeaderboardDataRequestGlobal,
        k_ELeaderboardDataRequestGlobalAroundUser,
        k_ELeaderboardDataRequestFriends,
    }

    public struct AppId_t
    {
        internal uint m_AppId;

        public static explicit operator AppId_t(uint value)
        {
            return new AppId_t { m_AppId = value };
        }
    }

    public struct CGameID
    {
        private ulong m_GameID;

        public CGameID(AppId_t nAppID)
        {
            m_GameID = nAppID.m_AppId;
        }

        public static explicit operator ulong(CGameID id)
        {
            return id.m_GameID;
        }
    }

    public struct CSteamID
    {
        internal ulong m_SteamID;

        /// <summary>
        /// Internal here; Steamworks.NET's CSteamID constructor from a ulong is public, so scripts
        /// cannot build ids from numbers.
        /// </summary>
        internal CSteamID(ulong id)
        {
            m_SteamID = id;
        }

        public static bool operator ==(CSteamID a, CSteamID b) { return a.m_SteamID == b.m_SteamID; }
        public static bool operator !=(CSteamID a, CSteamID b) { return a.m_SteamID != b.m_SteamID; }
        public override bool Equals(object other) { return other is CSteamID && ((CSteamID)other).m_SteamID == m_SteamID; }
        public override int GetHashCode() { return m_SteamID.GetHashCode(); }
        public override string ToString() { return m_SteamID.ToString(); }
    }

    public struct SteamAPICall_t
    {
        internal ulong m_SteamAPICall;
    }

    public struct SteamLeaderboard_t
    {
        public ulong m_SteamLeaderboard;

        public override string ToString() { return m_SteamLeaderboard.ToString(); }
    }

    public struct SteamLeaderboardEntries_t
    {
        internal ulong m_SteamLeaderboardEntries;
    }

    public struct LeaderboardEntry_t
    {
        public CSteamID m_steamIDUser;
        public int m_nGlobalRank;
        public int m_nScore;
    }

    public struct UserStatsReceived_t
    {
        public ulong m_nGameID;
        public EResult m_eResult;
    }

    public struct UserAchievementStored_t
    {
        public ulong m_nGameID;
        public string m_rgchAchievementName;
        public uint m_nCurProgress;
        public uint m_nMaxProgress;
    }

    public struct LeaderboardFindResult_t
    {
        public SteamLeaderboard_t m_hSteamLeaderboard;
        public byte m_bLeaderboardFound;
    }

    public struct LeaderboardScoresDownloaded_t
    {
        public SteamLeaderboard_t m_hSteamLeaderboard;
        public SteamLeaderboardEntries_t m_hSteamLeaderboardEntries;
        public int m_cEntryCount;
    }

    /// <summary>
    /// Only the success flag here; Steamworks.NET's result also gives the board, the score, whether
    /// it changed and the global ranks.
    /// </summary>
    public struct LeaderboardScoreUploaded_t
    {
        public byte m_bSuccess;
    }
}
