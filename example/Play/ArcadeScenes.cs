using UnityEngine;

public static class ArcadeScenes
{
    public static void Register()
    {
    }
}
