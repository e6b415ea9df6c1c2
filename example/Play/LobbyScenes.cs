using UnityEngine;

public static class LobbyScenes
{
    public static void Register()
    {
    }
}
