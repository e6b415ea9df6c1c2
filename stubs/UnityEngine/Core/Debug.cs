// Stand-in for Unity's Debug (printed through Host.Print) and Time (frames of 0.02 s).
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Host.Print(message == null ? "Null" : message.ToString()); }
        public static void LogWarning(object message) { Host.Print("Warning: " + message); }
        public static void LogError(object message) { Host.Print("Error: " + message); }
        /// <summary>
        /// The context object is ignored; in Unity, clicking the Console entry highlights that
        /// object.
        /// </summary>
        public static void LogError(object message, Object context) { LogError(message); }
        internal static void LogException(Exception e) { Host.Print(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace); }
        // Pauses the editor; a built game goes on.
        public static void Break() { }
    }

    public static class Time
    {
        internal const float Step = 0.02f;
        internal static double s_Time { get { return Engine.s_Frame * (double)Step; } }

        public static float deltaTime { get { return Step; } }
        public static float fixedDeltaTime { get { return Step; } }
        public static float time { get { return (float)s_Time; } }
    }
}
