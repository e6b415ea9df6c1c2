// Stand-in for the SteamVR plugin's controller input. The host sets each device's buttons,
// touchpad axis and velocities; a change shows in the next frame, and GetPressDown/Up (and the
// Touch forms: a press is a touch here) answer for that one frame. Haptic pulses are recorded.
using System.Collections.Generic;
using UnityEngine;
using Valve.VR;

public class SteamVR_Controller
{
    public class ButtonMask
    {
        public const ulong ApplicationMenu = 1ul << (int)EVRButtonId.k_EButton_ApplicationMenu;
        public const ulong Grip = 1ul << (int)EVRButtonId.k_EButton_Grip;
        public const ulong Touchpad = 1ul << (int)EVRButtonId.k_EButton_SteamVR_Touchpad;
        public const ulong Trigger = 1ul << (int)EVRButtonId.k_EButton_SteamVR_Trigger;
    }

    public class Device
    {
        private ulong m_Set, m_Now, m_Previous;
        private readonly Vector2[] m_Axes = new Vector2[2];
        private bool m_PulsedThisFrame, m_PulsedLastFrame;

        internal Device(uint i)
        {
            index = i;
        }

        private uint index { get; set; }
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        private ushort LastPulse { get; set; }

        public bool GetPress(ulong buttonMask) { return (m_Now & buttonMask) != 0; }
        public bool GetPressDown(ulong buttonMask) { return (m_Now & buttonMask) != 0 && (m_Previous & buttonMask) == 0; }
        public bool GetPressUp(ulong buttonMask) { return (m_Now & buttonMask) == 0 && (m_Previous & buttonMask) != 0; }
        public bool GetPressDown(EVRButtonId buttonId) { return GetPressDown(1ul << (int)buttonId); }
        public bool GetPressUp(EVRButtonId buttonId) { return GetPressUp(1ul << (int)buttonId); }
        public bool GetTouchDown(ulong buttonMask) { return GetPressDown(buttonMask); }
        public bool GetTouchUp(ulong buttonMask) { return GetPressUp(buttonMask); }

        /// <summary>
        /// The stub keeps only two axes, the touchpad and the trigger, so any other axis id throws;
        /// the plugin reads any of five axes and defaults the id to the touchpad.
        /// </summary>
        public Vector2 GetAxis(EVRButtonId buttonId)
        {
            return m_Axes[buttonId - EVRButtonId.k_EButton_Axis0];
        }

        /// <summary>
        /// The plugin's method also takes a button id and defaults the duration to 500; this stub
        /// only prints, once for each unbroken run of equal pulses.
        /// </summary>
        public void TriggerHapticPulse(ushort durationMicroSec)
        {
            if (!(m_PulsedThisFrame || m_PulsedLastFrame) || durationMicroSec != LastPulse)
                Host.Print("Controller " + index + " vibrates (" + durationMicroSec + ")");
            LastPulse = durationMicroSec;
            m_PulsedThisFrame = true;
        }

        // Host side.
        public void SetPress(EVRButtonId buttonId, bool down)
        {
            ulong mask = 1ul << (int)buttonId;
            m_Set = down ? m_Set | mask : m_Set & ~mask;
        }

        public void SetAxis(EVRButtonId buttonId, Vector2 value)
        {
            m_Axes[buttonId - EVRButtonId.k_EButton_Axis0] = value;
        }

        internal void NextFrame()
        {
            m_Previous = m_Now;
            m_Now = m_Set;
            m_PulsedLastFrame = m_PulsedThisFrame;
            m_PulsedThisFrame = false;
        }
    }

    private static readonly Dictionary<int, Device> s_Devices = new Dictionary<int, Device>();

    static SteamVR_Controller()
    {
        Host.Resetting += s_Devices.Clear;
        Host.BeforeFrame += () =>
        {
            foreach (Device device in s_Devices.Values)
                device.NextFrame();
        };
    }

    public static Device Input(int deviceIndex)
    {
        Device device;
        if (!s_Devices.TryGetValue(deviceIndex, out device))
        {
            device = new Device((uint)deviceIndex);
            s_Devices[deviceIndex] = device;
        }
        return device;
    }
}
