using System.Linq;
using Steamworks;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class SmallTests
{
    static T Find<T>() where T : Object { return Object.FindObjectOfType<T>(); }

    [Fact]
    public void MiniGameScoresHitsNeverDropsBelowZeroAndTheSecondToggleClearsTheBalls()
    {
        World.Start();
        World.Play("MiniGame", "0.2 point right MiniGameButton", "0.5 press right trigger", "0.6 release right trigger",
            "1 move right 0 1.2 0.5", "3.2 move right 3 0 0", "7.7 wait");
        MiniGameManager game = Find<MiniGameManager>();
        Assert.Contains("text Score: 1", Host.Output);
        // A hit showed Score: 1, and misses after it leave the board at 0, not below.
        Assert.Equal("0", game.ScoreTM.text);
        while (Find<BallVelocity>() == null) Host.Frame();

        // The second start toggles the game off: balls cleared, paddle and shooters hidden.
        game.StartMiniGame();
        Host.Frame();
        Assert.Null(Find<BallVelocity>());
        Assert.False(game.Paddle.activeSelf);
        Assert.All(game.Shooters, s => Assert.False(s.gameObject.activeSelf));
    }

    [Fact]
    public void BallShotWavesTakeTurnsAndEachShooterFiresOnItsTime()
    {
        World.Start();
        World.Play("BallShot", "5.2 wait");
        Assert.Equal(new[] { "ball-shot: Wave1 (0.5 s)", "ball-shot: Wave2 (1.5 s)", "ball-shot: Wave1 (0.5 s)" },
            Host.Output.Where(l => l.StartsWith("ball-shot: W")));
        // Over 5.2 s, three practice balls and two loop balls are fired.
        Assert.Equal(3, Object.FindObjectsOfType<Rigidbody>().Count(b => b.name == "PracticeBall(Clone)"));
        Assert.Equal(2, Object.FindObjectsOfType<Rigidbody>().Count(b => b.name == "LoopBall(Clone)"));
    }

    [Fact]
    public void SoloGoalsInTheFarGoalAddPointsToTheScoreboard()
    {
        World.Start();
        World.Play("Solo", "4.5 key tap B", "8.5 wait");
        // The third goal is counted; its board shows a second later.
        Assert.Equal(3, Find<SinglePlayerGameManager>().score);
        Assert.Equal(new[] { "text Score01: 1", "text Score02: 1", "text Score02: 2" }, Host.Output.Where(l => l.StartsWith("text Score")));
        // Ball speeds stay within about 20 to 35, with 0.1 allowed either side.
        Assert.All(Object.FindObjectsOfType<BallSpeedRestrictions>(), b => Assert.InRange(b.GetComponent<Rigidbody>().velocity.magnitude, 19.9f, 35.1f));
    }

    [Fact]
    public void PongPaddleMovesOnTheArrowKeysAndTheBallTurnsAtEachPaddle()
    {
        World.Start();
        World.Play("Pong", "0.2 key down UpArrow", "1 wait");
        PongPaddle player = Find<PongController>().Paddle;
        PongPaddle ai = Object.FindObjectsOfType<PongPaddle>().First(p => p.isAI);
        Assert.True(player.transform.position.y > 1.5f);
        Assert.True(ai.transform.position.y > 0);

        Host.SetKey(KeyCode.UpArrow, false);
        Host.Frame();
        // Releasing the key stops the paddle at once.
        Assert.Equal(Vector3.zero, player.GetComponent<Rigidbody>().velocity);

        // The ball stops at the AI paddle (x 8) and its pushes send it back, then the player's turns it.
        Rigidbody ball = Find<PongBall>().GetComponent<Rigidbody>();
        World.Run("2.5 wait");
        Assert.True(ball.velocity.x < 0 && ball.transform.position.x < 7.5f);
        World.Run("4.5 wait");
        Assert.True(ball.velocity.x > 0 && ball.transform.position.x > -7.5f);
    }

    [Fact]
    public void DebugRoomKeysAndTriggersBoostOrResetTheBallAndTheVibrationRoomPulsesBothControllers()
    {
        World.Start();
        World.Play("DebugRoom", "0.2 key tap R", "0.4 press right trigger", "0.5 release right trigger", "0.7 wait");
        BallVelocity ball = Find<BallVelocity>();
        // The R key boosts the speed to 24.2, checked to three decimals.
        Assert.Equal(24.2f, ball.Velocity.magnitude, 3);
        World.Run("0.8 key tap L", "0.9 wait");
        // The L key resets the ball to speed 20.
        Assert.Equal(20f, Find<BallVelocity>().Velocity.magnitude, 3);

        World.Start();
        World.Play("DebugVibrationRoom", "0.2 press left trigger", "0.5 wait");
        Assert.Contains("Controller 1 vibrates (1000)", Host.Output);
        Assert.Contains("Controller 2 vibrates (1000)", Host.Output);
    }

    [Fact]
    public void SpectatorButtonsPickTheCameraShowTheHeadAndCullOutsideThePod()
    {
        World.Start();
        // A click reaches only a button drawn in that frame: Top View, clicked with the list closed, is lost.
        World.Play("Solo", "0.1 click Top View", "0.2 click Cameras", "0.3 wait");
        SpectatorGUI gui = Find<SpectatorGUI>();
        Assert.All(gui.Cameras, c => Assert.False(c.activeSelf));
        World.Run("0.4 click Top View", "0.6 wait");
        Assert.Equal(new[] { false, true, false }, gui.Cameras.Select(c => c.activeSelf));
        // Layers 9 and 10: 512 + 1024 = 1536.
        Assert.Equal((1 << 10) | (1 << 9), gui.Cameras[1].GetComponent<Camera>().cullingMask);
        Assert.True(Find<SinglePlayerHeadMesh>().CharacterHeads[0].activeSelf);

        World.Run("0.7 click First Person", "0.8 wait");
        // First Person turns every spectator camera off.
        Assert.All(gui.Cameras, c => Assert.False(c.activeSelf));
    }

    [Fact]
    public void PickAvatarHighlightsOnHoverAndPlayCarriesThePickedName()
    {
        World.Start();
        World.Play("PickAvatar", "0.05 wait");
        // A wall behind the avatars, seen between Proxy and Max, neither lights up nor is picked.
        GameObject wall = new GameObject("Wall");
        wall.transform.position = new Vector3(0, 0, 20);
        wall.AddComponent<BoxCollider>().size = new Vector3(40, 40, 1);
        // The screen centre lands on the wall.
        World.Run("0.1 mouse 960 540", "0.12 mouse down", "0.14 mouse up", "0.16 wait");
        PickAvatar pick = Find<PickAvatar>();
        Assert.Equal("", pick.avatarName);
        Assert.All(pick.avatars, a => Assert.True(a.activeSelf));
        Assert.DoesNotContain(Host.Output, line => line.Contains("Exception"));

        // This point lands on Max alone.
        World.Run("0.2 mouse 1053 540", "0.5 wait");
        Assert.Equal(new[] { "Max" }, pick.avatars.Where(a => a.GetComponent<Highlighted>().GetHighlighted()).Select(a => a.name));

        World.Run("0.6 mouse down", "0.7 mouse up", "1 click Play", "1.2 wait");
        Assert.Equal("Max", Find<AvatarSettings>().avatarName);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void SoloResultsShowTheTimeAndTheSteamRowsAroundThePlayerAndReplayHidesThem()
    {
        World.Start();
        World.BehindSteamCheck();
        SteamUserStats.SetScore("EndlessMode", SteamFriends.AddUser("Rival", false), 80000, 3);

        World.Play("SoloResults", "2.9 wait");
        EndMatchMenu menu = Find<EndMatchMenu>();
        Assert.Equal("01:23.456", menu.CurrentTimeTM.text);
        Assert.Equal("01:23.456", menu.BestTimeTM.text);
        // The player's 83456 ms beats Rival's 80000, so the player ranks 1 and Rival 2; the unused
        // third row shows dashes.
        Assert.Equal(new[] { "01:23.456 000001", "01:20.000 000002", "--:--.-- ------" },
            menu.ScoreRows.Select(r => r.ScoreTM.text + " " + r.RankTM.text));
        // Rival's avatar number 3 shows as AVATAR003.
        Assert.Equal("AVATAR003_win", menu.ScoreRows[1].AvatarIcon.material.mainTexture.name);
        World.Run("3 point right RematchButton", "3.2 press right trigger", "3.5 wait");
        Assert.Contains("Rematch pressed.", Host.Output);
        Assert.False(menu.gameObject.activeSelf);
    }

    [Fact]
    public void SoloResultsOfALossShowTheGivenAvatarAndHideTheCurrentTimeRow()
    {
        World.Start();
        SmallScenes.ResultAvatar = 2;
        SmallScenes.ResultWon = false;
        SmallScenes.ResultMs = 95000;
        World.Play("SoloResults", "0.1 wait");
        EndMatchMenu menu = Find<EndMatchMenu>();
        Assert.Equal("Game Over", menu.TitleTM.text);
        Assert.Equal("AVATAR002_lose", menu.AvatarIcon.material.mainTexture.name);
        Assert.False(menu.CurrentTimeTM.transform.parent.gameObject.activeSelf);
        // On a loss, the current-time row is hidden and the best-time row moves up to -0.5.
        Assert.Equal(-0.5f, menu.BestTimeTM.transform.parent.localPosition.y);

        // Shown again: another loss keeps the best-time row where it was, a win shows both rows.
        menu.Initialize(2, false, 95000);
        Assert.Equal(-0.5f, menu.BestTimeTM.transform.parent.localPosition.y);
        menu.Initialize(2, true, 60000);
        Assert.True(menu.CurrentTimeTM.transform.parent.gameObject.activeSelf);
        Assert.Equal(-1f, menu.BestTimeTM.transform.parent.localPosition.y);
    }
}
