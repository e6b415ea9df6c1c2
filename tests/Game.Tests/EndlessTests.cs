using Steamworks;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class EndlessTests
{
    static bool Achieved(string name)
    {
        bool done;
        SteamUserStats.GetAchievement(name, out done);
        return done;
    }

    [Fact]
    public void EndlessGameEndsAtTheZoneAndSavesTheTimeWithItsLocalRank()
    {
        World.Start();
        PlayerPrefs.SetString("player_name", "Ada");
        LocalLeaderboard.SaveEntry("Bob", 2, 3600000);
        SceneManager.LoadScene("Endless");
        Host.Frame();
        World.BehindSteamCheck();
        // As example/scripts/endless-play.txt.
        World.Run("0.5 point left StartButton", "1.0 press left trigger", "1.1 release left trigger", "6.5 move left 0 1.95 1", "40 wait");

        ArcadeUIManagerEndless ui = Object.FindObjectOfType<ArcadeUIManagerEndless>();
        Assert.True(ui.GameOverMenu.activeSelf);
        Assert.Contains("audio: play CP_SFX_BlockCrack_01 on AudioManager", Host.Output);
        int ms = LocalLeaderboard.GetEntries()[1].score;
        Assert.InRange(ms, 5000, 60000);
        Assert.Equal("Ada", ui.YourLeaderboardRow.PlayerName.text);
        Assert.Equal("000002", ui.YourLeaderboardRow.LocalRank.text);
        Assert.Equal("000001", ui.YourLeaderboardRow.GlobalRank.text);
    }

    [Fact]
    public void LocalLeaderboardKeepsTheLongestTimeFirstAndRanksAnEqualTimeBelow()
    {
        World.Start();
        Assert.Equal(1, LocalLeaderboard.SaveEntry("Ada", 1, 5000));
        Assert.Equal(1, LocalLeaderboard.SaveEntry("Bob", 2, 9000));
        Assert.Equal(3, LocalLeaderboard.SaveEntry("Cy", 3, 5000));
        Assert.Equal(new[] { "Bob", "Ada", "Cy" }, LocalLeaderboard.GetEntries().ConvertAll(e => e.name));
        Assert.Equal(new[] { 9000, 5000, 5000 }, LocalLeaderboard.GetEntries().ConvertAll(e => e.score));
    }

    static string[] Rows(Leaderboard board)
    {
        System.Collections.Generic.List<string> rows = new System.Collections.Generic.List<string>();
        foreach (Transform child in board.RowPrefab.transform.parent)
        {
            LeaderboardRow row = child.GetComponent<LeaderboardRow>();
            if (row.Rank.text != "")
                rows.Add(row.Rank.text + " " + row.PlayerName.text + " " + row.Score.text + " " + row.AvatarIcon.material.mainTexture.name);
        }
        return rows.ToArray();
    }

    [Fact]
    public void LeaderboardPanelListsLocalTimesAndSteamGlobalAndFriendsRows()
    {
        World.Start();
        LocalLeaderboard.SaveEntry("Ada", 1, 65432);
        LocalLeaderboard.SaveEntry("Bob", 3, 83500);
        Leaderboard local = null;
        Host.Build(() => local = EndlessScenes.Panel(Leaderboard.Scope.Local));
        Assert.Equal(new[] { "1 Bob 01:23.500 AVATAR003_win", "2 Ada 01:05.432 AVATAR001_win" }, Rows(local));

        World.BehindSteamCheck();
        SteamUserStats.SetScore("EndlessMode", SteamFriends.AddUser("Friend", true), 90000, 2);
        SteamUserStats.SetScore("EndlessMode", SteamFriends.AddUser("Stranger", false), 120000, 4);
        SteamUserStats.SetScore("EndlessMode", SteamUser.GetSteamID(), 70000, 1);
        string me = SteamFriends.GetPersonaName();
        Leaderboard global = null, friends = null;
        Host.Build(() => global = EndlessScenes.Panel(Leaderboard.Scope.Global));
        World.Seconds(3);
        Host.Build(() => friends = EndlessScenes.Panel(Leaderboard.Scope.Friend));
        World.Seconds(3);

        Assert.Equal(new[] { "1 Stranger 02:00.000 AVATAR004_win", "2 Friend 01:30.000 AVATAR002_win", "3 " + me + " 01:10.000 AVATAR001_win" }, Rows(global));
        Assert.Equal("3", global.PersonalRow.GetComponent<LeaderboardRow>().Rank.text);
        Assert.Equal(new[] { "2 Friend 01:30.000 AVATAR002_win", "3 " + me + " 01:10.000 AVATAR001_win" }, Rows(friends));
    }

    static T Kind<T>(float x) where T : Block
    {
        GameObject go = new GameObject(typeof(T).Name);
        go.transform.position = new Vector3(x, 0, 10);
        go.AddComponent<BoxCollider>();
        go.AddComponent<MeshRenderer>();
        go.AddComponent<Animator>();
        return go.AddComponent<T>();
    }

    // A ball put on the block hits it in the next physics step.
    static void Hit(Block block)
    {
        GameObject ball = (GameObject)Object.Instantiate(Resources.Load(ResourcePath.InGame.Ball_01), block.transform.position, Quaternion.identity);
        Host.Frame();
        Object.Destroy(ball);
        Host.Frame();
    }

    [Fact]
    public void EachBlockKindDoesItsOwnThingWhenHit()
    {
        World.Start();
        HardBlock hard = null; BallBlock ball = null; EnergyBlock energy = null; ExplodeBlock explode = null; Block near = null, far = null;
        Host.Build(() =>
        {
            hard = Kind<HardBlock>(0); ball = Kind<BallBlock>(10); energy = Kind<EnergyBlock>(20);
            explode = Kind<ExplodeBlock>(30); near = Kind<Block>(32.9f); far = Kind<Block>(34);
        });
        explode.SetExplosionRadius(1, 1);

        Hit(hard); Hit(hard);
        Assert.True(hard);
        Hit(hard);
        Assert.False(hard);
        Hit(ball);
        Assert.Equal(new Vector3(0, 0, -20), Object.FindObjectOfType<BallVelocity>().StartVelocity);
        Hit(energy);
        Assert.NotNull(Object.FindObjectOfType<Energy>());
        Hit(explode);
        Assert.False(near);
        Assert.True(far);
    }

    [Fact]
    public void GeneratorKeepsTenFacesReadyAndPlacesOneWhileTheSlotIsTaken()
    {
        World.Start();
        SceneManager.LoadScene("Endless");
        Host.Frame();
        // A slot deep enough that the first face stays in it.
        BoxCollider slot = Object.FindObjectOfType<BlockSpawnTrigger>().GetComponent<BoxCollider>();
        slot.center = new Vector3(0, 0, -3);
        slot.size = new Vector3(30, 30, 7);
        BlockGenerator generator = Object.FindObjectOfType<ArcadeModeEndless>().TheBlockGenerator;
        generator.gameObject.SetActive(true);
        World.Seconds(10);

        Assert.Equal(1, generator.GeneratedWaves);
        Assert.InRange(generator.TotalWaves, 10, 11);
        Transform face = generator.transform.GetChild(0);
        Assert.InRange(face.childCount, 1, 49);
        Assert.True(face.GetComponent<DestroyWhenNoChildren>());
    }

    [Fact]
    public void EndlessAchievementsUnlockForTheirFeats()
    {
        World.Start();
        SceneManager.LoadScene("Endless");
        Host.Frame();
        World.BehindSteamCheck();
        ArcadeModeEndless mode = Object.FindObjectOfType<ArcadeModeEndless>();
        ArcadeUIManagerEndless ui = Object.FindObjectOfType<ArcadeUIManagerEndless>();
        for (uint character = 1; character <= 4; character++)
        {
            Assert.False(Achieved("ENDLESS_ACHIEVEMENT_09"));
            Host.Set(ui, "m_PlayerID", character);
            mode.StartGame();
            ui.CurrentPlayTime = 601;
            mode.GameOver();
            World.Seconds(4);
            Assert.True(Achieved("ENDLESS_ACHIEVEMENT_0" + character));
        }
        Assert.True(Achieved("ENDLESS_ACHIEVEMENT_08"));
        Assert.True(Achieved("ENDLESS_ACHIEVEMENT_09"));

        for (int orb = 1; orb <= 50; orb++)
        {
            Assert.False(Achieved("ENDLESS_ACHIEVEMENT_05"));
            Singleton<EnergyController>.I.Gain(Energy.MEDIUM_ENERGY);
        }
        Assert.True(Achieved("ENDLESS_ACHIEVEMENT_05"));

        ExplodeBlock explode = null;
        Host.Build(() =>
        {
            explode = Kind<ExplodeBlock>(0);
            for (int i = 1; i <= 40; i++) Kind<Block>(i * 0.1f);
        });
        for (int i = 1; i <= 9; i++) Object.Instantiate(Resources.Load(ResourcePath.InGame.Ball_01), new Vector3(0, 50, i), Quaternion.identity);
        BallBlock ballBlock = null;
        Host.Build(() => ballBlock = Kind<BallBlock>(90));
        Hit(ballBlock);
        Assert.True(Achieved("ENDLESS_ACHIEVEMENT_07"));
        explode.SetExplosionRadius(2, 1);
        explode.HitByExplosion();
        Host.Frame();
        Assert.True(Achieved("ENDLESS_ACHIEVEMENT_06"));
    }
}
