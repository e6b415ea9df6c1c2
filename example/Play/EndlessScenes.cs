// The endless scene (build index 3): the rig with its touchpad menus, the endless game with its energy
// and pause menu, its UI (start menu whose button calls ArcadeUIManagerEndless.StartButtonClicked,
// timer, game-over menu with its result row and Replay and MainMenu buttons, local leaderboard), the
// block generator with its spawn trigger, the cannon, the goal behind the player and the game-over
// zone; and the prefabs the endless scripts instantiate (block, ball, energy orb, effects). The track
// is the arcade scene's: the player at z -54, the zone at -50; faces are placed at z -30 and move
// along -z, so the zone's alert is seen from -40.
using UnityEngine;
using UnityEngine.UI;

public static class EndlessScenes
{
    // The face's middle cell sits on the line from the paddle's rest spot straight ahead (+z).
    public static readonly Vector3 SpawnPoint = new Vector3(10.325f, 11.29f, SpawnZ - 10);
    public const float SpawnZ = -30f;

    public static void Register()
    {
        Host.RegisterScene("Endless", 3, Build);
        Register("InGame/boxbreakeffect", Host.Prefab("boxbreakeffect", go => { }));
        Register("InGame/boxbreak_explosion_effect", Host.Prefab("boxbreak_explosion_effect", go => { }));
        Register("InGame/ball_01", Host.Prefab("ball_01", go =>
        {
            go.tag = Tag.Ball;
            go.AddComponent<SphereCollider>().radius = 0.25f;
            go.AddComponent<Rigidbody>().useGravity = false;
            go.AddComponent<BallVelocity>();
            go.AddComponent<Ball>();
        }));
        Register("InGame/Energy_Medium", Host.Prefab("Energy_Medium", go =>
        {
            go.AddComponent<SphereCollider>().isTrigger = true;
            go.AddComponent<Rigidbody>().useGravity = false;
            go.AddComponent<Energy>();
        }));
    }

    // Another area's scene may register the same shared prefab first.
    private static void Register(string path, GameObject prefab)
    {
        if (Resources.Load(path) == null) Host.RegisterPrefab(path, prefab);
    }

    // A block holder as the generator scales it by the block's cells; its first child carries the
    // renderer and collider that the generator fits out with the block kind's script.
    public static GameObject BlockPrefab()
    {
        return Host.Prefab("Block", go =>
        {
            GameObject box = Rig.Child(go, "Box", new Vector3(-1.475f, -1.35f, 0));
            box.AddComponent<MeshRenderer>();
            box.AddComponent<Animator>();
            box.AddComponent<BoxCollider>().size = new Vector3(2.9f, 2.65f, 1f);
        });
    }

    private static void Build()
    {
        PlayerController pc = Rig.Build();
        pc.transform.position = new Vector3(0, 0, ArcadeScenes.PlayerZ);
        Rig.AddTouchPadMenus(pc);

        GameObject game = new GameObject("EndlessGame");
        ArcadeModeEndless mode = game.AddComponent<ArcadeModeEndless>();
        mode.m_PC = pc;
        Host.Set(mode, "m_ArcadeEventHandler", game.AddComponent<ArcadeEventHandlerEndless>());
        game.AddComponent<EnergyController>();
        game.AddComponent<SceneTransitionManager>();
        ArcadeScenes.BuildPause(game).EndlessMode = true;

        GameObject generator = new GameObject("BlockGenerator");
        generator.SetActive(false);
        BlockGenerator blocks = generator.AddComponent<BlockGenerator>();
        blocks.SpawnPoint = SpawnPoint;
        blocks.SmallestBlock = BlockPrefab();
        mode.TheBlockGenerator = blocks;

        // Empty while no block stands in the spawn slot, so the next face is placed there.
        GameObject slot = new GameObject("BlockSpawnTrigger");
        slot.transform.position = new Vector3(0, 1.8f, SpawnZ);
        BoxCollider slotBox = slot.AddComponent<BoxCollider>();
        slotBox.isTrigger = true;
        slotBox.size = new Vector3(30, 30, 1);
        slot.AddComponent<Rigidbody>().isKinematic = true;
        slot.AddComponent<BlockSpawnTrigger>().SpawnPoint = slot.transform;

        GameObject cannon = new GameObject("Cannon");
        cannon.transform.position = new Vector3(0, 3, ArcadeScenes.PlayerZ + 4);
        SingleBallSpawner spawner = cannon.AddComponent<SingleBallSpawner>();
        spawner.Endless = true;
        spawner.BallPrefab = Resources.Load<GameObject>(ResourcePath.InGame.Ball_01);
        spawner.HeadObj = pc.gameObject;
        spawner.Cannon = cannon.AddComponent<Animation>();
        mode.BallSpawner = spawner;

        GameObject goal = new GameObject("EndlessBallDestroy");
        goal.transform.position = new Vector3(0, 1.6f, ArcadeScenes.PlayerZ - 6);
        BoxCollider goalBox = goal.AddComponent<BoxCollider>();
        goalBox.isTrigger = true;
        goalBox.size = new Vector3(60, 60, 2);
        EndlessBallDestroy ballDestroy = goal.AddComponent<EndlessBallDestroy>();
        ballDestroy.GoalEffect = Rig.Child(goal, "GoalEffect", Vector3.zero);
        ballDestroy.GoalEffect.SetActive(false);

        GameObject zone = new GameObject("ArcadeGameOverZone");
        zone.layer = 2;
        zone.transform.position = new Vector3(0, 1.8f, ArcadeScenes.ZoneZ);
        BoxCollider zoneBox = zone.AddComponent<BoxCollider>();
        zoneBox.isTrigger = true;
        zoneBox.size = new Vector3(30, 30, 1);
        zone.AddComponent<Rigidbody>().isKinematic = true;
        ArcadeGameOverZone over = zone.AddComponent<ArcadeGameOverZone>();
        over.EndlessMode = true;
        over.BlockGen = blocks;
        over.AR = zone.AddComponent<Animator>();
        over.AlertZone = Rig.Child(zone, "AlertZone", Vector3.zero);
        over.AlertZone.AddComponent<AudioSource>();
        over.AlertZone.SetActive(false);

        BuildUI();
        Panel(global::Leaderboard.Scope.Local);
        new GameObject("Readout").AddComponent<ArcadeReadout>();
    }

    private static void BuildUI()
    {
        GameObject ui = new GameObject("EndlessUI");
        ui.transform.position = new Vector3(0, 0, ArcadeScenes.PlayerZ);
        ArcadeUIManagerEndless manager = ui.AddComponent<ArcadeUIManagerEndless>();
        manager.StartMenu = Rig.Child(ui, "StartMenu", new Vector3(0, 1.6f, 1.5f));
        GameObject start = Rig.Child(manager.StartMenu, "StartButton", Vector3.zero);
        start.AddComponent<BoxCollider>().size = new Vector3(1, 0.4f, 0.1f);
        start.AddComponent<VRButton>().UnityTriggerClicked.AddListener(sender => manager.StartButtonClicked());
        // Its buttons stand at the zone, before the faces that stop there.
        manager.GameOverMenu = Rig.Child(ui, "GameOverMenu", Vector3.zero);
        ArcadeScenes.Button<ReplayArcadeGameButton>(manager.GameOverMenu, "Replay", -0.5f);
        ArcadeScenes.Button<MainMenuArcadeButton>(manager.GameOverMenu, "MainMenu", 0.5f).LobbyScene = "Lobby";
        manager.GameOverMenu.SetActive(false);
        manager.NumberAnimation = Rig.Child(ui, "Countdown", Vector3.zero);
        manager.NumberAnimation.AddComponent<Animation>().clip = new AnimationClip { name = "countdown", length = 3 };
        manager.NumberAnimation.SetActive(false);
        manager.WaveTimerText = Rig.Child(ui, "Timer", Vector3.zero).AddComponent<TextMesh>();
        manager.LoseAnimation = ui.AddComponent<Animation>();
        manager.PowerUpIcon = Rig.Child(ui, "PowerUpIcon", Vector3.zero).AddComponent<Animation>();
        manager.UIAvatarDisplay = new Material();
        manager.UIPowerupDisplay = new Material();
        Rig.Child(ui, "EnergyBar", Vector3.zero).AddComponent<EnergyUI>().energy = ui.AddComponent<Image>();

        GameObject row = Rig.Child(manager.GameOverMenu, "YourResult", Vector3.zero);
        LeaderboardRowEndgame result = row.AddComponent<LeaderboardRowEndgame>();
        result.PlayerName = Label(row, "ResultName");
        result.Score = Label(row, "ResultTime");
        result.GlobalRank = Label(row, "ResultGlobalRank");
        result.FriendRank = Label(row, "ResultFriendRank");
        result.LocalRank = Label(row, "ResultLocalRank");
        result.AvatarIcon = Avatar(row);
        manager.YourLeaderboardRow = result;
    }

    // A leaderboard panel of one scope: ten rows copied from the first, the player's own row and
    // the three titles.
    public static Leaderboard Panel(Leaderboard.Scope scope)
    {
        GameObject panel = new GameObject(scope + "Leaderboard");
        panel.transform.position = new Vector3(-4, 3, ArcadeScenes.PlayerZ + 4);
        Leaderboard board = panel.AddComponent<Leaderboard>();
        board.LeaderboardScope = scope;
        board.RowPrefab = Row(Rig.Child(panel, "Rows", Vector3.zero), "Row");
        board.PersonalRow = Row(Rig.Child(panel, "You", Vector3.zero), "YourRow");
        board.GlobalTitle = Rig.Child(panel, "GlobalTitle", Vector3.zero);
        board.FriendTitle = Rig.Child(panel, "FriendTitle", Vector3.zero);
        board.LocalTitle = Rig.Child(panel, "LocalTitle", Vector3.zero);
        return board;
    }

    private static GameObject Row(GameObject parent, string name)
    {
        GameObject go = Rig.Child(parent, name, Vector3.zero);
        LeaderboardRow row = go.AddComponent<LeaderboardRow>();
        row.Rank = Label(go, "Rank");
        row.PlayerName = Label(go, "Name");
        row.Score = Label(go, "Time");
        row.AvatarIcon = Avatar(go);
        return go;
    }

    private static Text Label(GameObject parent, string name)
    {
        return Rig.Child(parent, name, Vector3.zero).AddComponent<Text>();
    }

    private static MeshRenderer Avatar(GameObject parent)
    {
        MeshRenderer icon = Rig.Child(parent, "Avatar", Vector3.zero).AddComponent<MeshRenderer>();
        icon.material = new Material();
        return icon;
    }
}
