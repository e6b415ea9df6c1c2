// Stand-in for Steamworks.NET's SteamUser and SteamFriends: the local user (persona name is the
// machine's user name) and the other users the host adds, friends or not.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Steamworks
{
    public static class SteamUser
    {
        internal static readonly CSteamID Local = new CSteamID(76561197960265729ul);

        public static CSteamID GetSteamID()
        {
            return Local;
        }
    }

    public static class SteamFriends
    {
        private static readonly Dictionary<CSteamID, string> s_Names = new Dictionary<CSteamID, string>();
        private static readonly HashSet<CSteamID> s_Friends = new HashSet<CSteamID>();

        static SteamFriends()
        {
            Host.Resetting += () =>
            {
                s_Names.Clear();
                s_Friends.Clear();
            };
        }

        public static string GetPersonaName()
        {
            return Environment.UserName;
        }

        public static string GetFriendPersonaName(CSteamID steamIDFriend)
        {
            string name;
            if (steamIDFriend == SteamUser.Local)
                return GetPersonaName();
            return s_Names.TryGetValue(steamIDFriend, out name) ? name : string.Empty;
        }

        // Host side: another Steam user, optionally the local user's friend.
        public static CSteamID AddUser(string name, bool friend)
        {
            CSteamID id = new CSteamID(SteamUser.Local.m_SteamID + 1 + (ulong)s_Names.Count);
            s_Names[id] = name;
            if (friend)
                s_Friends.Add(id);
            return id;
        }

        internal static bool IsFriend(CSteamID id)
        {
            return s_Friends.Contains(id);
        }
    }
}
