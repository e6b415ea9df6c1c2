// The host's part of the player: registers the scenes and prefabs that the scripts load, loads the
// scene named on the command line, feeds the input script and runs frames until the script ends or
// the game quits.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static int Main(string[] args)
    {
        if (args.Length < 1)
        {
            Console.WriteLine("usage: Play <Scene> [input-script [avatar won|lost milliseconds]]");
            return 2;
        }
        Start();
        // What the solo match gave its results screen (the SoloResults scene).
        if (args.Length > 4)
        {
            SmallScenes.ResultAvatar = uint.Parse(args[2]);
            SmallScenes.ResultWon = args[3] == "won";
            SmallScenes.ResultMs = int.Parse(args[4]);
        }
        InputScript script = new InputScript(args.Length > 1 ? File.ReadAllLines(args[1]) : new string[0]);
        SceneManager.LoadScene(args[0]);
        while (!Host.QuitRequested && !script.Done)
        {
            script.Apply(Time.time);
            Host.Frame();
        }
        return 0;
    }

    // A fresh world with every scene and prefab registered and the headset on.
    public static void Start()
    {
        Host.Reset();
        SteamVR.enabled = true;
        LobbyScenes.Register();
        ArcadeScenes.Register();
        EndlessScenes.Register();
        TutorialScenes.Register();
        SmallScenes.Register();
        MultiplayerScenes.Register();
    }
}
