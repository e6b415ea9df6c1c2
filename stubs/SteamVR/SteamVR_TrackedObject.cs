// Stand-in for the SteamVR plugin's tracked-object component. The host sets index (which device
// this object is) and moves its transform as the device's pose.
using UnityEngine;

public class SteamVR_TrackedObject : MonoBehaviour
{
    public enum EIndex
    {
        None = -1,
        Hmd,
        Device1, Device2
    }

    public EIndex index;
    public Transform origin;
}
