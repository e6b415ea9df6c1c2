using UnityEngine;

public static class TutorialScenes
{
    public static void Register()
    {
    }
}
