using UnityEngine;

public static class SmallScenes
{
    public static void Register()
    {
    }
}
