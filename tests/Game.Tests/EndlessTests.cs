/*
 * Plays the endless scene and its parts: losing at the zone after the alert stages, saving and
 * ranking times, pause and resume, orbs and power-ups, the local and Steam leaderboard panels,
 * each block kind, the face generator and the achievements. Started loads the scene and scripts
 * the start-button press, while Kind and Hit build a lone block of a chosen type and strike it
 * with a ball from Resources. Rows reads each filled row of a leaderboard panel as one string.
 * Achievement results are read back through SteamUserStats, and tests that use Steam call
 * World.BehindSteamCheck before doing so.
 */
using Steamworks;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class EndlessTests
{
    /// <summary>
    /// Only the out flag is returned; it is true once the named achievement is unlocked.
    /// </summary>
    static bool Achieved(string name)
    {
        bool done;
        SteamUserStats.GetAchievement(name, out done);
        return done;
    }

    // The endless scene with its start button pressed by the left pointer, run to the given time.
    static ArcadeModeEndless Started(string until)
    {
        // Unlike the arcade helper this does not call World.Start; each caller does so before it.
        SceneManager.LoadScene("Endless");
        World.Run("0.5 point left StartButton", "1.0 press left trigger", "1.1 release left trigger", until);
        return Object.FindObjectOfType<ArcadeModeEndless>();
    }

    [Fact]
    public void EndlessGameEndsAtTheZoneAfterTheAlertAndSavesTheTimeWithItsLocalRank()
    {
        World.Start();
        // The saved name and an older entry of 3600000 ms (one hour) are in place before play, so
        // the new run can only rank second locally.
        PlayerPrefs.SetString("player_name", "Ada");
        LocalLeaderboard.SaveEntry("Bob", 2, 3600000);
        SceneManager.LoadScene("Endless");
        Host.Frame();
        World.BehindSteamCheck();
        // As example/scripts/endless-play.txt: the first face comes from z -30 to the zone at -50.
        ArcadeModeEndless mode = Started("6.5 move left 0 1.95 -53");
        World.Run("47 wait");

        ArcadeUIManagerEndless ui = Object.FindObjectOfType<ArcadeUIManagerEndless>();
        Assert.True(ui.GameOverMenu.activeSelf);
        Assert.Contains("audio: play CP_SFX_BlockCrack_01 on AudioManager", Host.Output);
        // IndexOf gives -1 for a missing line, so this requires all three alert steps, in the
        // order 0.5, 1 and 1.5, each before the line that sets GameLose.
        int blink = Host.Output.IndexOf("[arcade] alert: off -> blinking at speed 0.5, pitch 0.5");
        int faster = Host.Output.IndexOf("[arcade] alert: blinking at speed 0.5, pitch 0.5 -> blinking at speed 1, pitch 1");
        int fastest = Host.Output.IndexOf("[arcade] alert: blinking at speed 1, pitch 1 -> blinking at speed 1.5, pitch 1.5");
        Assert.True(0 < blink && blink < faster && faster < fastest && fastest < Host.Output.IndexOf("setting game state to GameLose"));
        // Entry 1 is the second row, below the one-hour entry; the run lasted between 37 and 40
        // seconds, stored in milliseconds.
        int ms = LocalLeaderboard.GetEntries()[1].score;
        Assert.InRange(ms, 37000, 40000);
        Assert.Equal("Ada", ui.YourLeaderboardRow.PlayerName.text);
        // Ranks show as six zero-padded digits: local rank 2 reads 000002.
        Assert.Equal("000002", ui.YourLeaderboardRow.LocalRank.text);
        Assert.Equal("000001", ui.YourLeaderboardRow.GlobalRank.text);

        // Replay closes the game-over menu, shows the start menu, resets the play time to 0 and
        // empties the generator.
        World.Click("Replay");
        Assert.False(ui.GameOverMenu.activeSelf);
        Assert.True(ui.StartMenu.activeSelf);
        Assert.Equal(0, ui.CurrentPlayTime);
        Assert.True(mode.TheBlockGenerator.Empty());
    }

    [Fact]
    public void PauseStopsTheTimerAndTheFacesUntilTheCountdownEndsAndItsLobbyButtonLeaves()
    {
        World.Start();
        ArcadeModeEndless mode = Started("6 wait");
        ArcadeUIManagerEndless ui = Object.FindObjectOfType<ArcadeUIManagerEndless>();
        // The generator's transform carries the faces, so its falling z shows whether they move.
        Transform faces = mode.TheBlockGenerator.transform;

        World.Press("right", "menu");
        float time = ui.CurrentPlayTime, z = faces.position.z;
        // Right after the Resume click the timer and the faces' z are still where the pause left
        // them; 0.2 s later the timer has grown and the faces have moved towards negative z.
        World.Click("Resume", 140);
        Assert.Equal(time, ui.CurrentPlayTime);
        Assert.Equal(z, faces.position.z);
        Host.Seconds(0.2f);
        Assert.True(ui.CurrentPlayTime > time);
        Assert.True(faces.position.z < z);

        World.Press("right", "menu");
        // The Lobby button in the pause menu loads the Lobby scene.
        World.Click("Lobby", 50);
        Assert.Contains("scene loaded: Lobby", Host.Output);
    }

    [Fact]
    public void AnOrbCaughtBeforeAnyBallIsLostGivesEnergyAndTheTouchpadGivesPowerUps()
    {
        World.Start();
        Started("4.5 wait");
        HandController hand = Object.FindObjectOfType<PlayerController>().GetRightPaddle();
        // At 4.5 s no ball has been lost yet; the orb placed 0.3 ahead of the paddle on z is
        // caught within two frames, and the energy reads 70.
        Object.Instantiate(Resources.Load<GameObject>("InGame/Energy_Medium"), hand.transform.position + new Vector3(0, 0, 0.3f), Quaternion.identity);
        Host.Frames(2);
        Assert.Equal(70, Singleton<EnergyController>.I.m_CurrentEnergy);

        World.Run(Time.time + " touch right 0 -1");
        World.Press("right", "touchpad");
        Host.Seconds(0.2f);
        Assert.Equal(PowerUpTypes.LaserGun, hand.ActivePowerUp.Type);
        World.Press("right", "trigger");
        // The laser shot costs 10 here too, taking 70 to 60.
        Assert.Equal(60, Singleton<EnergyController>.I.m_CurrentEnergy);
        Assert.NotEmpty(Object.FindObjectsOfType<Laser>());
    }

    [Fact]
    public void LocalLeaderboardKeepsTheLongestTimeFirstAndRanksAnEqualTimeBelow()
    {
        World.Start();
        // SaveEntry returns the new entry's rank: 9000 goes above 5000 at rank 1, while a second
        // 5000 ranks below the first at 3.
        Assert.Equal(1, LocalLeaderboard.SaveEntry("Ada", 1, 5000));
        Assert.Equal(1, LocalLeaderboard.SaveEntry("Bob", 2, 9000));
        Assert.Equal(3, LocalLeaderboard.SaveEntry("Cy", 3, 5000));
        Assert.Equal(new[] { "Bob", "Ada", "Cy" }, LocalLeaderboard.GetEntries().ConvertAll(e => e.name));
        Assert.Equal(new[] { 9000, 5000, 5000 }, LocalLeaderboard.GetEntries().ConvertAll(e => e.score));
    }

    /// <summary>
    /// Walks every child of the row prefab's parent, the prefab included, and keeps only rows whose
    /// rank text is filled, joining rank, name, score and avatar texture name with spaces.
    /// </summary>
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
        // Scores are milliseconds shown as mm:ss.fff: 83500 is 01:23.500 and 65432 is 01:05.432,
        // and the longer time is listed first.
        LocalLeaderboard.SaveEntry("Ada", 1, 65432);
        LocalLeaderboard.SaveEntry("Bob", 3, 83500);
        Leaderboard local = null;
        Host.Build(() => local = EndlessScenes.Panel(Leaderboard.Scope.Local));
        Assert.Equal(new[] { "1 Bob 01:23.500 AVATAR003_win", "2 Ada 01:05.432 AVATAR001_win" }, Rows(local));

        World.BehindSteamCheck();
        // The last SetScore argument picks the avatar: 2 shows AVATAR002_win and 9 shows
        // AVATAR004_win; only the user added with true appears on the friends panel besides the
        // player.
        SteamUserStats.SetScore("EndlessMode", SteamFriends.AddUser("Christopher", true), 90000, 2);
        SteamUserStats.SetScore("EndlessMode", SteamFriends.AddUser("Stranger", false), 120000, 9);
        SteamUserStats.SetScore("EndlessMode", SteamUser.GetSteamID(), 70000, 1);
        string me = SteamFriends.GetPersonaName();
        Leaderboard global = null, friends = null;
        Host.Build(() => global = EndlessScenes.Panel(Leaderboard.Scope.Global));
        // Each panel is given three seconds to finish loading its rows before the next is built.
        World.Seconds(3);
        Host.Build(() => friends = EndlessScenes.Panel(Leaderboard.Scope.Friend));
        World.Seconds(3);

        // Names are cut to ten letters and an avatar beyond the fourth shows the fourth; the global panel
        // adds the player's own row, the friends panel asks for friends only and shows their global ranks.
        Assert.Equal(new[] { "1 Stranger 02:00.000 AVATAR004_win", "2 Christophe 01:30.000 AVATAR002_win", "3 " + me + " 01:10.000 AVATAR001_win" }, Rows(global));
        Assert.Equal(me, global.PersonalRow.GetComponent<LeaderboardRow>().PlayerName.text);
        Assert.True(friends.FriendTitle.activeSelf && !friends.GlobalTitle.activeSelf && !friends.PersonalRow.activeInHierarchy);
        Assert.Equal(new[] { "2 Christophe 01:30.000 AVATAR002_win", "3 " + me + " 01:10.000 AVATAR001_win" }, Rows(friends));

        // A level button pressed during a load gives the load up and starts it again; on the local
        // board it lists the local times again.
        global.OnLevelButtonPressed(1);
        // The second press comes 0.3 s into the first load; three seconds later LOADING is false,
        // so the restarted load has finished.
        World.Seconds(0.3f);
        global.OnLevelButtonPressed(-1);
        World.Seconds(3);
        Assert.False(Leaderboard.LOADING);
        // A level press on the local board reloads the same two local times.
        local.OnLevelButtonPressed(1);
        World.Seconds(3);
        Assert.Equal(new[] { "1 Bob 01:23.500 AVATAR003_win", "2 Ada 01:05.432 AVATAR001_win" }, Rows(local));
    }

    /// <summary>
    /// Builds a block of type T on its own object at (x, 0, 10), adding a box collider, mesh
    /// renderer and animator before the block component so they already exist when it is added.
    /// </summary>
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
        // Destroying the ball one frame after it lands gives it a single hit; the second frame
        // lets the destruction and the block's response happen before the caller checks.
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
            // Blocks stand 10 apart on x, except the two plain ones beside the explode block at
            // 30: near sits 2.9 from it, far sits 4 away.
            hard = Kind<HardBlock>(0); ball = Kind<BallBlock>(10); energy = Kind<EnergyBlock>(20);
            explode = Kind<ExplodeBlock>(30); near = Kind<Block>(32.9f); far = Kind<Block>(34);
        });
        // With these settings the explosion removes near, 2.9 away, and leaves far, 4 away.
        explode.SetExplosionRadius(1, 1);

        // The hard block survives two hits and is gone after the third; a UnityEngine.Object reads
        // as false in a bool test once it has been destroyed.
        Hit(hard); Hit(hard);
        Assert.True(hard);
        Hit(hard);
        Assert.False(hard);
        Hit(ball);
        // Hitting the ball block leaves a ball whose start velocity is (0, 0, -20).
        Assert.Equal(new Vector3(0, 0, -20), Object.FindObjectOfType<BallVelocity>().StartVelocity);
        Hit(energy);
        // The energy block leaves an Energy orb behind when hit.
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
        // With its centre at z -3 and depth 7, the slot spans z from -6.5 to 0.5 around its
        // transform.
        slot.center = new Vector3(0, 0, -3);
        slot.size = new Vector3(30, 30, 7);
        BlockGenerator generator = Object.FindObjectOfType<ArcadeModeEndless>().TheBlockGenerator;
        // The generator is switched on by hand; after 10 s exactly one face has been placed while
        // 10 or 11 have been made.
        generator.gameObject.SetActive(true);
        World.Seconds(10);

        Assert.Equal(1, generator.GeneratedWaves);
        Assert.InRange(generator.TotalWaves, 10, 11);
        Transform face = generator.transform.GetChild(0);
        // The first child is the placed face: it holds from 1 to 49 blocks and carries
        // DestroyWhenNoChildren.
        Assert.InRange(face.childCount, 1, 49);
        Assert.True(face.GetComponent<DestroyWhenNoChildren>());

        // Another body leaving the slot does not free it while the face stays in it.
        GameObject other = new GameObject("Other");
        other.transform.position = slot.transform.position;
        other.AddComponent<BoxCollider>();
        World.Seconds(1);
        // Moving the other body 100 up takes it out of the slot; had that exit freed the slot, a
        // second face would have been placed during the 2 s that follow.
        other.transform.position += Vector3.up * 100;
        World.Seconds(2);
        Assert.Equal(1, generator.GeneratedWaves);
    }

    [Fact]
    public void EndlessAchievementsUnlockForTheirFeats()
    {
        World.Start();
        World.BehindSteamCheck();
        ArcadeModeEndless mode = null;
        // Ten minutes played as each avatar chosen in the lobby (the time is set, not played).
        for (int character = 1; character <= 4; character++)
        {
            // Each pass loads the scene as the next avatar, sets 601 s of play and ends the game,
            // with 4 s for the result to be reported; 09 is still locked at the start of every
            // pass, so it only comes after the fourth avatar.
            Datastore.Set("chosen_playerID", character);
            SceneManager.LoadScene("Endless");
            World.Seconds(0.04f);
            Assert.False(Achieved("ENDLESS_ACHIEVEMENT_09"));
            mode = Object.FindObjectOfType<ArcadeModeEndless>();
            mode.StartGame();
            Object.FindObjectOfType<ArcadeUIManagerEndless>().CurrentPlayTime = 601;
            mode.GameOver();
            World.Seconds(4);
            Assert.True(Achieved("ENDLESS_ACHIEVEMENT_0" + character));
        }
        Assert.True(Achieved("ENDLESS_ACHIEVEMENT_08"));
        Assert.True(Achieved("ENDLESS_ACHIEVEMENT_09"));

        // Fifty orbs caught by the paddle.
        mode.StartGame();
        World.Seconds(0.5f);
        Transform paddle = Object.FindObjectOfType<PlayerController>().GetRightPaddle().transform;
        // The check before each orb keeps 05 locked through the first 49 catches, each given 0.04
        // s, and it is set after the fiftieth.
        for (int orb = 1; orb <= 50; orb++)
        {
            Assert.False(Achieved("ENDLESS_ACHIEVEMENT_05"));
            Object.Instantiate(Resources.Load<GameObject>("InGame/Energy_Medium"), paddle.position + new Vector3(0, 0, 0.3f), Quaternion.identity);
            World.Seconds(0.04f);
        }
        Assert.True(Achieved("ENDLESS_ACHIEVEMENT_05"));

        ExplodeBlock explode = null;
        // An explode block at x 0 with forty plain blocks 0.1 apart, from 0.1 to 4.0.
        Host.Build(() =>
        {
            explode = Kind<ExplodeBlock>(0);
            for (int i = 1; i <= 40; i++) Kind<Block>(i * 0.1f);
        });
        // Nine balls are placed at y 50 before the ball block is hit, and achievement 07 is set
        // afterwards.
        for (int i = 1; i <= 9; i++) Object.Instantiate(Resources.Load(ResourcePath.InGame.Ball_01), new Vector3(0, 50, i), Quaternion.identity);
        BallBlock ballBlock = null;
        Host.Build(() => ballBlock = Kind<BallBlock>(90));
        Hit(ballBlock);
        Assert.True(Achieved("ENDLESS_ACHIEVEMENT_07"));
        explode.SetExplosionRadius(2, 1);
        // The explosion is set off directly instead of by a ball, with the forty plain blocks
        // around it, and 06 is set one frame later.
        explode.HitByExplosion();
        Host.Frame();
        Assert.True(Achieved("ENDLESS_ACHIEVEMENT_06"));
    }
}
