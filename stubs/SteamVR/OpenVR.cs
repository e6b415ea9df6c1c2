// Stand-in for the OpenVR API types (namespace Valve.VR) that the scripts use: button ids, the
// keyboard event, and the overlay keyboard, which the host types into.
using System.Text;
using UnityEngine;

namespace Valve.VR
{
    public enum EVRButtonId
    {
        k_EButton_ApplicationMenu = 1,
        k_EButton_Grip = 2,
        k_EButton_Axis0 = 32,
        k_EButton_SteamVR_Touchpad = k_EButton_Axis0,
        k_EButton_SteamVR_Trigger = 33,
    }

    public struct VREvent_Keyboard_t
    {
        public string cNewInput;
    }

    public struct VREvent_Data_t
    {
        public VREvent_Keyboard_t keyboard;
    }

    public struct VREvent_t
    {
        public VREvent_Data_t data;
    }

    public class CVROverlay
    {
        private string m_Text = string.Empty;
        private uint m_CharMax;

        private bool KeyboardOpen { get; set; }

        /// <summary>
        /// Unlike OpenVR, whose ShowKeyboard returns an EVROverlayError, this stub returns nothing
        /// and ignores the input mode, line mode, minimal mode and user value.
        /// </summary>
        public void ShowKeyboard(int eInputMode, int eLineInputMode, string pchDescription, uint unCharMax, string pchExistingText, bool bUseMinimalMode, ulong uUserValue)
        {
            KeyboardOpen = true;
            m_Text = pchExistingText ?? string.Empty;
            m_CharMax = unCharMax;
            Host.Print("Keyboard opens: " + pchDescription);
        }

        public void HideKeyboard()
        {
            KeyboardOpen = false;
            Host.Print("Keyboard closes");
        }

        // As in OpenVR, the buffer of cchText characters holds the terminating null too.
        public void GetKeyboardText(StringBuilder pchText, uint cchText)
        {
            int room = System.Math.Max((int)cchText - 1, 0);
            pchText.Length = 0;
            pchText.Append(m_Text.Length > room ? m_Text.Substring(0, room) : m_Text);
        }

        // Host side: types each character; '\b' erases one, '\n' presses Done.
        public void Type(string text)
        {
            foreach (char c in text)
            {
                if (!KeyboardOpen)
                {
                    Host.Print("Keyboard is closed, typing ignored");
                    return;
                }
                if (c == '\n')
                {
                    KeyboardOpen = false;
                    Host.Print("Keyboard done: " + m_Text);
                    SteamVR_Utils.Event.Send("KeyboardDone", new VREvent_t());
                    continue;
                }
                if (c == '\b')
                {
                    if (m_Text.Length > 0)
                        m_Text = m_Text.Substring(0, m_Text.Length - 1);
                }
                else if (m_CharMax == 0 || m_Text.Length < m_CharMax)
                {
                    m_Text += c;
                }
                else
                {
                    continue;
                }
                VREvent_t ev = new VREvent_t();
                ev.data.keyboard.cNewInput = c.ToString();
                SteamVR_Utils.Event.Send("KeyboardCharInput", ev);
            }
        }
    }
}
