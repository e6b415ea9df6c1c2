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
        Object.FindObjectsOfType<LobbyPlayerData>().Single(p => !p.AI).ToggleReady();
        Host.Seconds(1);
        return MultiplayerGame.Instance;
    }

    static bool Shows(string name) { return Object.FindObjectsOfType<Transform>().Any(t => t.name == name && t.gameObject.activeInHierarchy); }

    [Fact]
    public void FailedJoinLeavesTheMenuUsableAndHostingSeatsThePlayer()
    {
        MultiplayerLobbyMenu menu = StartLobby();
        menu.OnJoinLANPressed();
        menu.IPField.text = "127.0.0.1";
        menu.OnJoinPressed();
        Host.NetworkRealTime = true;    // the refused connection takes real time
        Host.Seconds(1);
        Host.NetworkRealTime = false;
        Assert.Contains("OnClientDisconnect", Host.Output);
        Assert.Equal("127.0.0.1", PlayerPrefs.GetString("last_IP"));

        menu = Object.FindObjectOfType<MultiplayerLobbyMenu>();
        menu.OnHostPressed();
        Host.Seconds(0.5f);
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
        for (int i = 0; i < 500 && ball == null; i++, Host.Frame()) ball = Object.FindObjectOfType<BallVelocityNet>();
        Assert.NotEmpty(ball.m_NetTargets);
        Assert.NotNull(ball.m_LocalPlayer);
        Host.Seconds(2);
        Assert.True(Shows("Score01=0") && Shows("Score02=1"));
    }

    [Fact]
    public void CpuReturnsTheBallThePlayerHit()
    {
        StartCpuMatch();
        InputScript.Hand("right").position = new Vector3(0, 1, 10);
        Host.Seconds(8);
        Assert.Equal(2, Host.Output.Count(line => line.Contains("PaddleHit")));
        Assert.True(Shows("Score02=1"));
    }

    [Fact]
    public void QuickMatchIsListedAndAWrongPasswordFindsNoMatch()
    {
        string folder = Path.Combine(Path.GetTempPath(), "mm-tests");
        if (Directory.Exists(folder)) Directory.Delete(folder, true);
        System.Environment.SetEnvironmentVariable("MATCHMAKER_DIR", folder);
        StartLobby().OnQuickMatchPressed();
        Host.Seconds(5.5f);
        Assert.Contains("Create match succeeded", Host.Output);
        Assert.Contains("Player Count:1", Host.Output);

        Object.FindObjectOfType<MultiplayerLobbyManager>().JoinNamedMatch("zzzzz");
        Host.Frames(2);
        Assert.Contains("Error: Join match failed", Host.Output);
    }

    [Fact]
    public void MenuButtonPausesAndSpectatorPicksACamera()
    {
        StartCpuMatch();
        World.Press("left", "menu");
        PlayerControllerNet rig = Object.FindObjectOfType<PlayerControllerNet>();
        Assert.True(Shows("PauseMenuPanel"));
        Assert.False(rig.GetRightController().transform.Find("RightPaddle").gameObject.activeSelf);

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
        for (int i = 0; i < MultiplayerGame.POINTS_FOR_GAME; i++) game.GoalScored(1);
        Host.Frame();
        Assert.True(Shows("P1Won") && Shows("P2Lost") && Shows("Score02=0") && Shows("GameStars02"));
        Assert.DoesNotContain(Object.FindObjectsOfType<EndMatchMultiMenu>(), m => m.Showing);

        game.GoalScored(0);
        for (int i = 0; i < MultiplayerGame.POINTS_FOR_GAME; i++) game.GoalScored(1);
        Host.Frame();
        Assert.True(Shows("Score01=1") && Shows("Score02=5"));
        Assert.True(Object.FindObjectsOfType<EndMatchMultiMenu>().All(m => m.Showing));
    }

    [Fact]
    public void CustomSerializationPacksWholeSignedComponents()
    {
        Assert.Equal(new Vector3(2, 0, 511), CustomSerialization.UIntToVector3(CustomSerialization.Vector3ToUInt(new Vector3(2.9f, -0.5f, 600))));
        Assert.Equal(1603, CustomSerialization.Vector3ToUShort(new Vector3(1, -2, 3)));
        Assert.Equal(new Vector3(-15, 0, 4), CustomSerialization.UShortToVector3(CustomSerialization.Vector3ToUShort(new Vector3(-20, 0, 4.5f))));
    }

    [Fact]
    public void GeneratedNetworkCodeRoundTrips()
    {
        NetworkWriter writer = new NetworkWriter();
        Unity.GeneratedNetworkCode._WriteArrayUInt32_None(writer, new uint[] { 1, 300, 70000 });
        Unity.GeneratedNetworkCode._WriteArraySingle_None(writer, new[] { 1.5f, -2f });
        Unity.GeneratedNetworkCode._WriteArrayUInt32_None(writer, null);
        Unity.GeneratedNetworkCode._WritePlayerScores_ScoreboardManager(writer, new ScoreboardManager.PlayerScores { scoreOne = 4, scoreTwo = 5, gamesOne = 1, gamesTwo = -1 });
        NetworkPlayers.PlayerList list = new NetworkPlayers.PlayerList();
        list.AddInternal(7);
        list.AddInternal(9);
        Unity.GeneratedNetworkCode._WriteStructPlayerList_NetworkPlayers(writer, list);

        NetworkReader reader = new NetworkReader(writer.ToArray());
        Assert.Equal(new uint[] { 1, 300, 70000 }, Unity.GeneratedNetworkCode._ReadArrayUInt32_None(reader));
        Assert.Equal(new[] { 1.5f, -2f }, Unity.GeneratedNetworkCode._ReadArraySingle_None(reader));
        Assert.Empty(Unity.GeneratedNetworkCode._ReadArrayUInt32_None(reader));
        ScoreboardManager.PlayerScores scores = Unity.GeneratedNetworkCode._ReadPlayerScores_ScoreboardManager(reader);
        Assert.Equal((4, 5, 1, -1), (scores.scoreOne, scores.scoreTwo, scores.gamesOne, scores.gamesTwo));
        NetworkPlayers.PlayerList read = new NetworkPlayers.PlayerList();
        read.AddInternal(1);
        Unity.GeneratedNetworkCode._ReadStructPlayerList_NetworkPlayers(reader, read);
        Assert.Equal(new uint[] { 1, 7, 9 }, Enumerable.Range(0, read.Count).Select(read.GetItem));
    }
}
