// Stand-in for Steamworks.NET's SteamUserStats: achievements and leaderboards kept in memory and
// computed as the Steam back end would (KeepBest by sort order, global ranks, around-user and
// friends requests, score details). Results arrive through SteamAPI.RunCallbacks.
using System.Collections.Generic;
using UnityEngine;

namespace Steamworks
{
    public static class SteamUserStats
    {
        private class Entry
        {
            public CSteamID User;
            public int Score;
            public int[] Details;
            public long Order;
        }

        private class Board
        {
            public string Name;
            public ELeaderboardSortMethod Sort;
            public readonly List<Entry> Entries = new List<Entry>();
        }

        private static readonly HashSet<string> s_Achieved = new HashSet<string>();
        private static readonly List<string> s_Unstored = new List<string>();
        private static readonly List<Board> s_Boards = new List<Board>();
        private static readonly List<List<KeyValuePair<LeaderboardEntry_t, int[]>>> s_Downloads = new List<List<KeyValuePair<LeaderboardEntry_t, int[]>>>();
        private static long s_Order;

        static SteamUserStats()
        {
            Host.Resetting += () =>
            {
                s_Achieved.Clear();
                s_Unstored.Clear();
                s_Boards.Clear();
                s_Downloads.Clear();
            };
        }

        private static ulong GameID
        {
            get { return (ulong)new CGameID(SteamAPI.AppId); }
        }

        public static bool RequestCurrentStats()
        {
            SteamAPI.Post(new UserStatsReceived_t { m_nGameID = GameID, m_eResult = EResult.k_EResultOK });
            return true;
        }

        /// <summary>
        /// Always true here for any name; Steamworks.NET's GetAchievement returns false when the
        /// name is not a defined achievement or stats have not been received.
        /// </summary>
        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            pbAchieved = s_Achieved.Contains(pchName);
            return true;
        }

        // The display texts live on the Steam partner site, which this stand-in does not have.
        public static string GetAchievementDisplayAttribute(string pchName, string pchKey)
        {
            return string.Empty;
        }

        /// <summary>
        /// Like GetAchievement, always true for any name, where Steam returns false for an
        /// undefined one.
        /// </summary>
        public static bool SetAchievement(string pchName)
        {
            if (s_Achieved.Add(pchName))
                s_Unstored.Add(pchName);
            return true;
        }

        public static bool ClearAchievement(string pchName)
        {
            s_Achieved.Remove(pchName);
            s_Unstored.Remove(pchName);
            return true;
        }

        /// <summary>
        /// Steam also posts UserStatsStored_t after StoreStats; this stub posts only one
        /// UserAchievementStored_t for each achievement set since the last store, with no progress
        /// values.
        /// </summary>
        public static bool StoreStats()
        {
            foreach (string name in s_Unstored)
                SteamAPI.Post(new UserAchievementStored_t { m_nGameID = GameID, m_rgchAchievementName = name });
            s_Unstored.Clear();
            return true;
        }

        /// <summary>
        /// Steam's FindLeaderboard reports m_bLeaderboardFound as 0 for a board that does not
        /// exist; this stub creates the board, sorted descending, and always reports it found.
        /// </summary>
        public static SteamAPICall_t FindLeaderboard(string pchLeaderboardName)
        {
            return FindOrCreateLeaderboard(pchLeaderboardName, ELeaderboardSortMethod.k_ELeaderboardSortMethodDescending, ELeaderboardDisplayType.k_ELeaderboardDisplayTypeNumeric);
        }

        public static SteamAPICall_t FindOrCreateLeaderboard(string pchLeaderboardName, ELeaderboardSortMethod eLeaderboardSortMethod, ELeaderboardDisplayType eLeaderboardDisplayType)
        {
            Board board = GetBoard(pchLeaderboardName, eLeaderboardSortMethod);
            SteamLeaderboard_t handle = new SteamLeaderboard_t { m_SteamLeaderboard = (ulong)s_Boards.IndexOf(board) + 1 };
            return SteamAPI.Call(new LeaderboardFindResult_t { m_hSteamLeaderboard = handle, m_bLeaderboardFound = 1 });
        }

        public static SteamAPICall_t UploadLeaderboardScore(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardUploadScoreMethod eLeaderboardUploadScoreMethod, int nScore, int[] pScoreDetails, int cScoreDetailsCount)
        {
            Board board = FindBoard(hSteamLeaderboard);
            LeaderboardScoreUploaded_t result = new LeaderboardScoreUploaded_t();
            if (board != null)
            {
                CSteamID user = SteamUser.GetSteamID();
                Entry entry = board.Entries.Find(e => e.User == user);
                result.m_bSuccess = 1;
                if (entry == null || eLeaderboardUploadScoreMethod == ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodForceUpdate
                    || Compare(board, nScore, entry.Score) < 0)
                {
                    int[] details = new int[cScoreDetailsCount];
                    if (pScoreDetails != null)
                        System.Array.Copy(pScoreDetails, details, cScoreDetailsCount);
                    SetEntry(board, user, nScore, details);
                }
            }
            return SteamAPI.Call(result);
        }

        public static SteamAPICall_t DownloadLeaderboardEntries(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardDataRequest eLeaderboardDataRequest, int nRangeStart, int nRangeEnd)
        {
            Board board = FindBoard(hSteamLeaderboard);
            List<KeyValuePair<LeaderboardEntry_t, int[]>> rows = new List<KeyValuePair<LeaderboardEntry_t, int[]>>();
            if (board != null)
            {
                CSteamID user = SteamUser.GetSteamID();
                int first = nRangeStart - 1, last = nRangeEnd - 1;
                if (eLeaderboardDataRequest == ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobalAroundUser)
                {
                    int own = board.Entries.FindIndex(e => e.User == user);
                    first = own < 0 ? 0 : own + nRangeStart;
                    last = own < 0 ? -1 : own + nRangeEnd;
                }
                else if (eLeaderboardDataRequest == ELeaderboardDataRequest.k_ELeaderboardDataRequestFriends)
                {
                    first = 0;
                    last = board.Entries.Count - 1;
                }
                for (int i = System.Math.Max(first, 0); i <= last && i < board.Entries.Count; i++)
                {
                    Entry entry = board.Entries[i];
                    if (eLeaderboardDataRequest == ELeaderboardDataRequest.k_ELeaderboardDataRequestFriends && entry.User != user && !SteamFriends.IsFriend(entry.User))
                        continue;
                    LeaderboardEntry_t row = new LeaderboardEntry_t { m_steamIDUser = entry.User, m_nGlobalRank = i + 1, m_nScore = entry.Score };
                    rows.Add(new KeyValuePair<LeaderboardEntry_t, int[]>(row, entry.Details));
                }
            }
            s_Downloads.Add(rows);
            return SteamAPI.Call(new LeaderboardScoresDownloaded_t
            {
                m_hSteamLeaderboard = hSteamLeaderboard,
                m_hSteamLeaderboardEntries = new SteamLeaderboardEntries_t { m_SteamLeaderboardEntries = (ulong)s_Downloads.Count },
                m_cEntryCount = rows.Count
            });
        }

        public static bool GetDownloadedLeaderboardEntry(SteamLeaderboardEntries_t hSteamLeaderboardEntries, int index, out LeaderboardEntry_t pLeaderboardEntry, int[] pDetails, int cDetailsMax)
        {
            pLeaderboardEntry = new LeaderboardEntry_t();
            int download = (int)hSteamLeaderboardEntries.m_SteamLeaderboardEntries - 1;
            if (download < 0 || download >= s_Downloads.Count || index < 0 || index >= s_Downloads[download].Count)
                return false;
            KeyValuePair<LeaderboardEntry_t, int[]> row = s_Downloads[download][index];
            pLeaderboardEntry = row.Key;
            if (pDetails != null)
                System.Array.Copy(row.Value, pDetails, System.Math.Min(System.Math.Min(cDetailsMax, pDetails.Length), row.Value.Length));
            return true;
        }

        // Host side: another user's score (and details) on the named leaderboard.
        public static void SetScore(string leaderboardName, CSteamID user, int score, params int[] details)
        {
            SetEntry(GetBoard(leaderboardName, ELeaderboardSortMethod.k_ELeaderboardSortMethodDescending), user, score, details);
        }

        private static Board GetBoard(string name, ELeaderboardSortMethod sort)
        {
            Board board = s_Boards.Find(b => b.Name == name);
            if (board == null)
            {
                board = new Board { Name = name, Sort = sort };
                s_Boards.Add(board);
            }
            return board;
        }

        private static Board FindBoard(SteamLeaderboard_t handle)
        {
            int i = (int)handle.m_SteamLeaderboard - 1;
            return i >= 0 && i < s_Boards.Count ? s_Boards[i] : null;
        }

        // Negative when score a ranks above score b on this board.
        private static int Compare(Board board, int a, int b)
        {
            return board.Sort == ELeaderboardSortMethod.k_ELeaderboardSortMethodAscending ? a.CompareTo(b) : b.CompareTo(a);
        }

        private static void SetEntry(Board board, CSteamID user, int score, int[] details)
        {
            board.Entries.RemoveAll(e => e.User == user);
            board.Entries.Add(new Entry { User = user, Score = score, Details = details, Order = ++s_Order });
            board.Entries.Sort((x, y) => Compare(board, x.Score, y.Score) != 0 ? Compare(board, x.Score, y.Score) : x.Order.CompareTo(y.Order));
        }
    }
}
