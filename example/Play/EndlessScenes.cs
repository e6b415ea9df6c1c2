using UnityEngine;

public static class EndlessScenes
{
    public static void Register()
    {
    }
}
