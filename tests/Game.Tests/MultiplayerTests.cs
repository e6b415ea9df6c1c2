/*
 * Runs the multiplayer lobby and matches in host mode within the test process and checks joining,
 * hosting, CPU matches, ball path syncing, scoring, the matchmaker, pausing, serialization and
 * rematches. StartLobby turns Host.NetworkRealTime off and loads the lobby scene; StartCpuMatch
 * builds on it by choosing the CPU, readying the human seat and returning
 * MultiplayerGame.Instance. Shows checks for an active object with a given name, which is how
 * scores and banners such as Score01=0 are read. EmptyMatchmaker deletes a temp folder and points
 * MATCHMAKER_DIR at it, so each quick-match test starts from a fresh folder.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using Xunit;

public class MultiplayerTests
{
    // Host mode in one process: no second process to keep time with.
    static MultiplayerLobbyMenu StartLobby()
    {
        World.Start();
        Host.NetworkRealTime = false;
        SceneManager.LoadScene("MultiplayerLobby");
        Host.Frames(2);
        return Object.FindObjectOfType<MultiplayerLobbyMenu>();
    }

    // A match against the CPU: the CPU readies itself, the player readies, the play scene loads.
    static MultiplayerGame StartCpuMatch()
    {
        StartLobby().OnCPUPressed();
        Host.Frames(5);
        // Single picks the one human seat and throws unless there is exactly one.
        Object.FindObjectsOfType<LobbyPlayerData>().Single(p => !p.AI).ToggleReady();
        Host.Seconds(1);
        return MultiplayerGame.Instance;
    }

    static void EmptyMatchmaker()
    {
        string folder = Path.Combine(Path.GetTempPath(), "mm-tests");
        if (Directory.Exists(folder)) Directory.Delete(folder, true);
        System.Environment.SetEnvironmentVariable("MATCHMAKER_DIR", folder);
    }

    /// <summary>
    /// Only objects active in the hierarchy count, so a name on a hidden panel does not match.
    /// </summary>
    static bool Shows(string name) { return Object.FindObjectsOfType<Transform>().Any(t => t.name == name && t.gameObject.activeInHierarchy); }

    [Fact]
    public void FailedJoinLeavesTheMenuUsableAndHostingSeatsThePlayer()
    {
        MultiplayerLobbyMenu menu = StartLobby();
        menu.OnJoinLANPressed();
        // An address that fills the field is kept whole.
        menu.OnIPPressed();
        World.Run(Time.time + " type 192.168.100.200");
        Assert.Equal("192.168.100.200", menu.IPField.text);
        menu.IPField.text = "127.0.0.1";
        menu.OnJoinPressed();
        Host.NetworkRealTime = true;    // the refused connection takes real time
        Host.Seconds(1);
        Host.NetworkRealTime = false;
        Assert.Contains("OnClientDisconnect", Host.Output);
        Assert.Equal("127.0.0.1", PlayerPrefs.GetString("last_IP"));

        // The menu is looked up again after the failed join instead of reusing the earlier
        // reference.
        menu = Object.FindObjectOfType<MultiplayerLobbyMenu>();
        menu.OnHostPressed();
        Host.Seconds(0.5f);
        // Hosting seats the local player, named Player, at the first of PlayerPositions.
        LobbyPlayerData seat = Object.FindObjectOfType<LobbyPlayerData>();
        Assert.True(seat.isLocalPlayer);
        Assert.Equal("Player", seat.PlayerName);
        Assert.Equal(menu.PlayerPositions[0].position, seat.transform.position);
    }

    [Fact]
    public void NetworkedMatchSyncsTheBallPathAndCountsAMissedServe()
    {
        StartCpuMatch();
        BallVelocityNet ball = null;
        // The ball appears some frames into the match, so the loop steps one frame at a time, up
        // to 500 frames, until one exists.
        for (int i = 0; i < 500 && ball == null; i++, Host.Frame()) ball = Object.FindObjectOfType<BallVelocityNet>();
        Assert.NotEmpty(ball.m_NetTargets);
        Assert.NotNull(ball.m_LocalPlayer);
        Host.Seconds(2);
        // Two seconds on, the first serve has gone unreturned: Score02=1 and Score01=0.
        Assert.True(Shows("Score01=0") && Shows("Score02=1"));

        // A cast that meets the floor and then the side wall bounces off the floor first, then off the
        // wall on its reflected way.
        uint[] targets = ball.GenerateTargets(new Vector3(0, 3, 0), new Vector3(1, -0.9f, 1));
        // Cast from (0, 3, 0) along (1, -0.9, 1), the first target lies on the floor at y -2 and
        // the second on the side wall at x 6.
        Assert.Equal(-2, CustomSerialization.UIntToVector3(targets[0]).y);
        Assert.Equal(6, CustomSerialization.UIntToVector3(targets[1]).x);
    }

    [Fact]
    public void ABallAtTheEndOfAnotherPeersPathWaitsQuietlyAndAnEmptySeatGetsNoServe()
    {
        StartCpuMatch();
        BallVelocityNet ball = null;
        for (int i = 0; i < 500 && ball == null; i++, Host.Frame()) ball = Object.FindObjectOfType<BallVelocityNet>();
        // A path that ends on the side wall, as the owner on the other machine sent it.
        Host.Set(ball, "m_Owned", false);
        uint[] path = { CustomSerialization.Vector3ToUInt(new Vector3(6, 3, 0)) };
        // The single target is on the side wall at x 6, and GetTimes supplies its times.
        ball.SetTargets(path, ball.GetTimes(path));
        int from = Host.Output.Count;
        Host.Seconds(2);
        // Only output after this point is counted: the wall hit is logged once, although the ball
        // then waits at the path's end for 2 s.
        Assert.Equal(1, Host.Output.Skip(from).Count(line => line.Contains("WallHit")));

        // The ball taken away, as a goal does; the CPU leaves, and its cannon is asked to serve.
        NetworkPlayer cpu = Object.FindObjectsOfType<NetworkPlayer>().Single(p => p.AI);
        BallShooter_Network cannon = Object.FindObjectsOfType<BallShooter_Network>().Single(c => c.PlayerID == cpu.PlayerID);
        // The ball and the CPU player are destroyed before CallRpcNewBall; over five seconds no
        // ball becomes active and no exception is logged.
        Object.Destroy(ball.gameObject);
        Object.Destroy(cpu.gameObject);
        Host.Frame();
        cannon.CallRpcNewBall();
        Host.Seconds(5);
        Assert.True(BallShooter_Network.ActiveBall == null);
        Assert.DoesNotContain(Host.Output, line => line.Contains("Exception"));
    }

    [Fact]
    public void CpuWaitsForTheCentreBeforeItFacesIt()
    {
        World.Start();
        Transform head = new GameObject("Head").transform, left = new GameObject("L").transform, right = new GameObject("R").transform;
        // The CPU is set up before any Center-tagged object exists, so its first three frames have
        // nothing to face.
        new GameObject("CPU").AddComponent<AIPlayer>().Initialize(head, left, right);
        Host.Frames(3);
        new GameObject("Center") { tag = Tag.Center }.transform.position = new Vector3(10, 11, 0);
        Host.Frames(2);
        // With the head at the origin and the centre at (10, 11, 0), the head faces along +x
        // within 0.001, so the height of 11 plays no part.
        Assert.True(Vector3.Distance(Vector3.right, head.forward) < 0.001f);
    }

    [Fact]
    public void CpuReturnsTheBallThePlayerHit()
    {
        StartCpuMatch();
        // With the right hand at (0, 1, 10), eight seconds give two logged paddle hits and
        // Score02=1.
        InputScript.Hand("right").position = new Vector3(0, 1, 10);
        Host.Seconds(8);
        Assert.Equal(2, Host.Output.Count(line => line.Contains("PaddleHit")));
        Assert.True(Shows("Score02=1"));
    }

    [Fact]
    public void QuickMatchIsListedAndAWrongPasswordFindsNoMatch()
    {
        EmptyMatchmaker();
        StartLobby().OnQuickMatchPressed();
        // After 5.5 s the match is created and listed with one player.
        Host.Seconds(5.5f);
        Assert.Contains("Create match succeeded", Host.Output);
        Assert.Contains("Player Count:1", Host.Output);

        // JoinNamedMatch with zzzzz finds no match and logs a failed join within two frames.
        Object.FindObjectOfType<MultiplayerLobbyManager>().JoinNamedMatch("zzzzz");
        Host.Frames(2);
        Assert.Contains("Error: Join match failed", Host.Output);
    }

    [Fact]
    public void MenuButtonPausesAndSpectatorPicksACamera()
    {
        StartCpuMatch();
        // The left menu button opens PauseMenuPanel and hides the right paddle.
        World.Press("left", "menu");
        PlayerControllerNet rig = Object.FindObjectOfType<PlayerControllerNet>();
        Assert.True(Shows("PauseMenuPanel"));
        Assert.False(rig.GetRightController().transform.Find("RightPaddle").gameObject.activeSelf);

        // Each GUI click is followed by a frame before the next button is clicked; Top View
        // activates CamTop.
        Host.ClickGui("Cameras");
        Host.Frame();
        Host.ClickGui("Top View");
        Host.Frame();
        Assert.True(Shows("CamTop"));
    }

    [Fact]
    public void FiveGoalsWinAGameAndTwoGamesTheMatch()
    {
        MultiplayerGame game = StartCpuMatch();
        // POINTS_FOR_GAME goals for index 1 win one game: P1Won and P2Lost show, the score is back
        // to Score02=0 and a star shows, but no end-match menu appears yet.
        for (int i = 0; i < MultiplayerGame.POINTS_FOR_GAME; i++) game.GoalScored(1);
        Host.Frame();
        Assert.True(Shows("P1Won") && Shows("P2Lost") && Shows("Score02=0") && Shows("GameStars02"));
        Assert.DoesNotContain(Object.FindObjectsOfType<EndMatchMultiMenu>(), m => m.Showing);

        // One goal for index 0, then a second game for index 1, ends the match with Score01=1 and
        // Score02=5, and every end-match menu shows.
        game.GoalScored(0);
        for (int i = 0; i < MultiplayerGame.POINTS_FOR_GAME; i++) game.GoalScored(1);
        Host.Frame();
        Assert.True(Shows("Score01=1") && Shows("Score02=5"));
        Assert.True(Object.FindObjectsOfType<EndMatchMultiMenu>().All(m => m.Showing));
    }

    [Fact]
    public void CustomSerializationPacksWholeSignedComponents()
    {
        // Components are cut towards zero and held in range: 2.9 becomes 2, -0.5 becomes 0 and 600
        // is held at 511.
        Assert.Equal(new Vector3(2, 0, 511), CustomSerialization.UIntToVector3(CustomSerialization.Vector3ToUInt(new Vector3(2.9f, -0.5f, 600))));
        Assert.Equal(1603, CustomSerialization.Vector3ToUShort(new Vector3(1, -2, 3)));
        // (-20, 0, 4.5) comes back as (-15, 0, 4): -20 is held at -15 and 4.5 is cut to 4.
        Assert.Equal(new Vector3(-15, 0, 4), CustomSerialization.UShortToVector3(CustomSerialization.Vector3ToUShort(new Vector3(-20, 0, 4.5f))));
    }

    [Fact]
    public void RematchPlaysThroughToItsOwnEndScreen()
    {
        MultiplayerGame game = StartCpuMatch();
        // Two games' worth of goals for index 1 end the first match.
        for (int i = 0; i < 2 * MultiplayerGame.POINTS_FOR_GAME; i++) game.GoalScored(1);
        Host.Frame();
        // The player (seat 2) rematches; the other seat's menu on this machine must not leave 10 s on.
        EndMatchMultiMenu mine = Object.FindObjectsOfType<EndMatchMultiMenu>().Single(m => m.PlayerIDOwner == 2);
        mine.RematchPressed();
        // The 11 s wait outlasts that 10 s, and the active scene must still be Multiplayer.
        Host.Seconds(11);
        Assert.Equal("Multiplayer", SceneManager.GetActiveScene().name);
        // Goals for index 0 are scored one at a time, at most two games' worth, until this menu
        // shows.
        for (int i = 0; i < 2 * MultiplayerGame.POINTS_FOR_GAME && !mine.Showing; i++) game.GoalScored(0);
        Assert.True(mine.Showing && mine.gameObject.activeSelf);
        // End music has played twice, once for each match.
        Assert.Equal(2, Host.Output.Count(line => line.Contains("End Music")));
        // The player lost the rematch, so its own points stay under the first match's win.
        EndMatchMultiMenu.EndMatchInfo result = Datastore.Get<EndMatchMultiMenu.EndMatchInfo>("last_match");
        // The saved PlayerScore is parsed as an int and must lie below two games' worth of goals.
        Assert.InRange(int.Parse(result.PlayerScore), 0, 2 * MultiplayerGame.POINTS_FOR_GAME - 1);
    }

    [Fact]
    public void BackFromALiveLobbyShowsTheMenuAndQuickMatchStarts()
    {
        EmptyMatchmaker();
        StartLobby().OnHostPressed();
        Host.Seconds(0.5f);
        Object.FindObjectOfType<MultiplayerLobbyMenu>().OnBackPressed();
        Host.Frames(2);
        MultiplayerLobbyMenu menu = Object.FindObjectOfType<MultiplayerLobbyMenu>();
        // Back from a hosted lobby shows MainMenu, and a quick match started from there still
        // creates a match.
        Assert.True(menu.MainMenu.activeInHierarchy);
        menu.OnQuickMatchPressed();
        Host.Frames(2);
        Assert.Contains("Create match succeeded", Host.Output);
    }
}
