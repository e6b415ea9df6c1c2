// Stand-in for the SteamVR plugin's runtime object: null unless the host turns the headset on.
using UnityEngine;
using Valve.VR;

public class SteamVR
{
    private static SteamVR s_Instance;

    static SteamVR()
    {
        Host.Resetting += () => s_Instance = null;
    }

    public static SteamVR instance
    {
        get { return s_Instance; }
    }

    // Host side: puts the headset on (or takes it off).
    public static bool enabled
    {
        get { return s_Instance != null; }
        set { s_Instance = value ? (s_Instance ?? new SteamVR()) : null; }
    }

    public CVROverlay overlay { get; } = new CVROverlay();
}
