// Stand-in for Unity's Input and KeyCode: keys, mouse buttons and pointer as the host sets them.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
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
