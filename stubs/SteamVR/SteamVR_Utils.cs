// Stand-in for the SteamVR plugin's named event hub (SteamVR_Utils.Event).
using System.Collections.Generic;
using UnityEngine;

public static class SteamVR_Utils
{
    public static class Event
    {
        public delegate void Handler(params object[] args);

        private static readonly Dictionary<string, Handler> s_Listeners = new Dictionary<string, Handler>();

        static Event()
        {
            Host.Resetting += s_Listeners.Clear;
        }

        public static void Listen(string message, Handler action)
        {
            Handler current;
            s_Listeners.TryGetValue(message, out current);
            s_Listeners[message] = current + action;
        }

        public static void Remove(string message, Handler action)
        {
            Handler current;
            if (s_Listeners.TryGetValue(message, out current))
                s_Listeners[message] = current - action;
        }

        /// <summary>
        /// Internal here, unlike the plugin's public Send, so only the stubs raise events.
        /// </summary>
        internal static void Send(string message, params object[] args)
        {
            Handler current;
            if (s_Listeners.TryGetValue(message, out current) && current != null)
                current(args);
        }
    }
}
