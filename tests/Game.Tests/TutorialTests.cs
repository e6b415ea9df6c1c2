using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

public class TutorialTests
{
    // An input script of example/scripts that picks Training, then Level3, run from the lobby.
    static void Play(string script, [CallerFilePath] string here = "")
    {
        // CallerFilePath is filled in at compile time with this file's path, so the two ".." steps
        // lead from tests/Game.Tests to the folder holding example/scripts, whatever the working
        // directory.
        FromLobby(File.ReadAllLines(Path.Combine(Path.GetDirectoryName(here), "..", "..", "example", "scripts", script)));
    }

    // The lobby, with a saved name and level 2 cleared, run with these input lines.
    static void FromLobby(params string[] lines)
    {
        World.Start();
        PlayerPrefs.SetString("player_name", "Ann");
        PlayerPrefs.SetInt("ArcadeLevel", 2);
        World.Play("Lobby", lines);
    }

    // Each line is found after the one before it.
    static void InOrder(params string[] lines)
    {
        int at = 0;
        foreach (string line in lines)
        {
            // The search restarts at the previous match rather than after it, so one output line
            // can satisfy two neighbouring expectations. A missing line gives -1 and fails the
            // assert before the next search.
            at = Host.Output.FindIndex(at, o => o.Contains(line));
            Assert.True(at >= 0, "missing in order: " + line);
        }
    }

    [Fact]
    public void PowerUpTutorialTakesEachPowerUpInOrderAndClears()
    {
        Play("tutorial-powerups.txt");

        InOrder("Hold the touchpad down", "[tutorial] icon lit: BigPaddle", "you cover more area",
            "Click the grip buttons", "[tutorial] pads take: LaserGun", "> 26.6 release left touchpad",
            "CP_SFX_Alert_01", "shoot a laser", "[tutorial] pads take: GravityGun", "[arcade] energy: 100 -> 90", "grab orbs",
            "[tutorial] pads take: Rocket", "a rocket", "[arcade] blocks left: 3 -> 0", "anim Win");
        // Clearing the tutorial moves ArcadeLevel from the 2 set in FromLobby up to 3.
        Assert.Equal(3, PlayerPrefs.GetInt("ArcadeLevel"));
    }

    [Fact]
    public void GravityGunWaveRespawnsItsLostBallThenClearsOnceShot()
    {
        Play("tutorial-gravity.txt");

        InOrder("anim PullText: in", "anim PulledText: in", "app_game_interactive_alert_tone_030",
            "text BallSpeed: (0.0, 0.0, 0.0)", "anim ReleaseText: in", "anim ShotText: in", "[arcade] wave: 1 of 2 -> 2 of 2");
        Assert.Equal(2, Singleton<ArcadeMode>.I.CurrentWaveIndex);
        Assert.Equal(5, Singleton<ArcadeScoreManager>.I.CurrentBalls);
        // Two pulls of about 0.8 s at 20 a second from 50.
        Assert.InRange(Singleton<EnergyController>.I.m_CurrentEnergy, 15f, 25f);
    }

    [Fact]
    public void GravityGunWaveSpawnsAnotherIdleBallWhenItsBallIsGone()
    {
        FromLobby("0.1 point right Training", "0.2 press right trigger", "0.3 release right trigger", "0.5 point right Level3",
            "0.6 press right trigger", "0.7 release right trigger", "3.5 point left StartButton", "4.0 press left trigger", "4.1 release left trigger", "5.5 wait");
        GravityGunTutorial wave = Object.FindObjectOfType<GravityGunTutorial>();
        // Gone, or never spawned.
        Object.Destroy(wave.IdleBall.gameObject);
        wave.IdleBall = null;
        // The wave gets three frames to spawn a replacement ball.
        Host.Frames(3);
        Assert.True(wave.IdleBall != null);
    }

    [Fact]
    public void RobotInstructorMovesOnWithTheTriggerAndAClick()
    {
        Play("tutorial-robot.txt");

        InOrder("> 0.7 release right trigger", "audio: play Robot_Welcome", "> 4.0 press right trigger",
            "audio: play Robot_MovePaddles", "> 5.0 mouse down", "audio: play Robot_PowerUps");
    }
}
