// Stand-in for the Oculus utilities' OVRManager: only the display's recentring.
using UnityEngine;

public static class OVRManager
{
    public static readonly OVRDisplay display = new OVRDisplay();
}

public class OVRDisplay
{
    public void RecenterPose()
    {
        Host.Print("Headset view recentred");
    }
}
