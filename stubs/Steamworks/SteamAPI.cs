// Stand-in for Steamworks.NET's SteamAPI and the small client-side checks. The game is never
// launched through Steam here, so RestartAppIfNecessary always answers true. Behind it, the
// Steam client keeps callbacks and call results queued until RunCallbacks.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Steamworks
{
    public delegate void SteamAPIWarningMessageHook_t(int nSeverity, StringBuilder pchDebugText);

    public static class SteamAPI
    {
        internal static readonly List<Action<ulong, object>> Listeners = new List<Action<ulong, object>>();
        private static readonly List<KeyValuePair<ulong, object>> s_Pending = new List<KeyValuePair<ulong, object>>();
        private static ulong s_LastCall;
        internal static AppId_t AppId;

        static SteamAPI()
        {
            Host.Resetting += Shutdown;
        }

        public static bool RestartAppIfNecessary(AppId_t unOwnAppID)
        {
            AppId = unOwnAppID;
            Host.Print("Steam: not launched through Steam, the Steam client starts the game instead");
            return true;
        }

        /// <summary>
        /// Always true here; Steamworks.NET's Init returns false when it cannot connect to a
        /// running Steam client.
        /// </summary>
        public static bool Init()
        {
            return true;
        }

        public static void Shutdown()
        {
            Listeners.Clear();
            s_Pending.Clear();
        }

        public static void RunCallbacks()
        {
            List<KeyValuePair<ulong, object>> due = new List<KeyValuePair<ulong, object>>(s_Pending);
            s_Pending.Clear();
            foreach (KeyValuePair<ulong, object> item in due)
                foreach (Action<ulong, object> listener in Listeners.ToArray())
                    listener(item.Key, item.Value);
        }

        internal static void Post(object callback)
        {
            s_Pending.Add(new KeyValuePair<ulong, object>(0, callback));
        }

        internal static SteamAPICall_t Call(object result)
        {
            s_Pending.Add(new KeyValuePair<ulong, object>(++s_LastCall, result));
            return new SteamAPICall_t { m_SteamAPICall = s_LastCall };
        }
    }

    public static class SteamClient
    {
        /// <summary>
        /// Empty here: the hook is never stored or called, whereas Steamworks.NET hands it to the
        /// Steam client for its warnings.
        /// </summary>
        public static void SetWarningMessageHook(SteamAPIWarningMessageHook_t pFunction)
        {
        }
    }

    public static class SteamUtils
    {
        public static AppId_t GetAppID()
        {
            return SteamAPI.AppId;
        }
    }

    public static class Packsize
    {
        public static bool Test()
        {
            return true;
        }
    }

    public static class DllCheck
    {
        public static bool Test()
        {
            return true;
        }
    }
}
