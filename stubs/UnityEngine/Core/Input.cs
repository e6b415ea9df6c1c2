// Stand-in for Unity's Input and KeyCode: keys, mouse buttons and pointer as the host sets them.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        Space = 32, B = 98, L = 108, R = 114,
        UpArrow = 273, DownArrow = 274, F1 = 282, F2 = 283, F12 = 293,
    }

    public static class Input
    {
        // Host state, and the state seen during the current frame (Down = pressed since the last frame).
        internal static readonly HashSet<KeyCode> s_Keys = new HashSet<KeyCode>();
        internal static readonly HashSet<int> s_Buttons = new HashSet<int>();
        static HashSet<KeyCode> s_FrameKeys = new HashSet<KeyCode>(), s_KeysDown = new HashSet<KeyCode>();
        static HashSet<int> s_FrameButtons = new HashSet<int>(), s_ButtonsDown = new HashSet<int>();

        internal static void NextFrame()
        {
            s_KeysDown = new HashSet<KeyCode>(s_Keys);
            s_KeysDown.ExceptWith(s_FrameKeys);
            s_FrameKeys = new HashSet<KeyCode>(s_Keys);
            s_ButtonsDown = new HashSet<int>(s_Buttons);
            s_ButtonsDown.ExceptWith(s_FrameButtons);
            s_FrameButtons = new HashSet<int>(s_Buttons);
        }

        internal static void Reset()
        {
            s_Keys.Clear();
            s_Buttons.Clear();
            NextFrame();
        }

        public static bool GetKey(KeyCode key) { return s_FrameKeys.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return s_KeysDown.Contains(key); }
        public static bool GetMouseButtonDown(int button) { return s_ButtonsDown.Contains(button); }
        public static Vector3 mousePosition { get { return Host.MousePosition; } }
    }
}
