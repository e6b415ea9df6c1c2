using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

public class TutorialTests
{
    // The Tutorial scene run with an input script of example/scripts.
    static void Play(string script, [CallerFilePath] string here = "")
    {
        World.Start();
        World.Play("Tutorial", File.ReadAllLines(Path.Combine(Path.GetDirectoryName(here), "..", "..", "example", "scripts", script)));
    }

    // Each line is found after the one before it.
    static void InOrder(params string[] lines)
    {
        int at = 0;
        foreach (string line in lines)
        {
            at = Host.Output.FindIndex(at, o => o.Contains(line));
            Assert.True(at >= 0, "missing in order: " + line);
        }
    }

    [Fact]
    public void PowerUpTutorialTakesEachPowerUpInOrderAndClears()
    {
        Play("tutorial-powerups.txt");

        InOrder("Hold the touchpad down", "[tutorial] icon lit: BigPaddle", "you cover more area",
            "Click the grip buttons", "[tutorial] pads take: LaserGun", "> 23.6 release left touchpad",
            "CP_SFX_Alert_01", "shoot a laser", "[tutorial] pads take: GravityGun", "grab orbs",
            "[tutorial] pads take: Rocket", "a rocket", "[arcade] blocks left: 3 -> 0", "anim Win");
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
    }

    [Fact]
    public void RobotInstructorMovesOnWithTheTriggerAndAClick()
    {
        Play("tutorial-robot.txt");

        InOrder("audio: play Robot_Welcome", "> 1.0 press right trigger", "audio: play Robot_MovePaddles",
            "> 2.0 mouse down", "audio: play Robot_PowerUps");
    }
}
