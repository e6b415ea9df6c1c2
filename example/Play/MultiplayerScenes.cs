// The multiplayer lobby (host/join by IP, CPU match, matchmaking) and the networked play scene: an
// arena 12 wide, from y -2 to 8 and z -13 to 13, seat 1 at z -10 facing +z, seat 2 at z 10 facing -z,
// each seat's goal behind it and the cannon that serves to it across the centre.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Builds the lobby and play scenes in code. Register must run before either scene loads, because
/// both builders and the lobby manager use the prefabs it stores in the static fields.
/// </summary>
public static class MultiplayerScenes
{
    /// <summary>
    /// Running slot count for Button in the scene being built. Each builder resets it, so slots
    /// count per scene, not per panel.
    /// </summary>
    private static int s_Buttons;
    /// <summary>
    /// Made once in Register and shared by both scenes. The ball goes to the lobby manager's spawn
    /// list and to each cannon; the game player goes to the manager.
    /// </summary>
    private static GameObject s_Ball, s_GamePlayer;
    private static LobbyPlayerData s_LobbyPlayer;

    /// <summary>
    /// The prefabs are created before the scenes are registered. The scene names must match the
    /// lobbyScene, playScene and offlineScene strings set on the manager below.
    /// </summary>
    public static void Register()
    {
        s_Ball = BallPrefab();
        s_GamePlayer = GamePlayerPrefab();
        s_LobbyPlayer = LobbyPlayerPrefab();
        Host.RegisterScene("MultiplayerLobby", 1, BuildLobby);
        Host.RegisterScene("Multiplayer", 4, BuildMatch);
    }

    // ---- MultiplayerLobby ----
    private static void BuildLobby()
    {
        // Starts the layout at slot 0 whatever scene was built earlier in the same run. BuildRig
        // places no buttons, so BackButton gets n = 0.
        s_Buttons = 0;
        BuildRig();
        // The root stays inactive while panels, fields and buttons are attached. It is activated
        // last, so the component's Awake and OnEnable run with every reference already assigned.
        GameObject menuGO = new GameObject("LobbyMenu");
        menuGO.SetActive(false);
        MultiplayerLobbyMenu menu = menuGO.AddComponent<MultiplayerLobbyMenu>();
        menu.MainMenu = Rig.Hidden(menuGO, "MainMenu");
        menu.LANMenu = Rig.Hidden(menuGO, "LANMenu");
        menu.ListMenu = Rig.Hidden(menuGO, "ListMenu");
        menu.LobbyMenu = Rig.Hidden(menuGO, "LobbyPanel");
        menu.IPMenu = Rig.Hidden(menuGO, "IPMenu");
        menu.PasswordMenu = Rig.Hidden(menuGO, "PasswordMenu");
        menu.Credits = Rig.Hidden(menuGO, "Credits");
        // WaitPlayer and WaitHost hang under the lobby panel, so they can only appear while
        // LobbyPanel is active.
        menu.WaitPlayer = Rig.Hidden(menu.LobbyMenu, "WaitPlayer");
        menu.WaitHost = Rig.Hidden(menu.LobbyMenu, "WaitHost");
        menu.DescriptionText = Rig.Child(menuGO, "Description", Vector3.zero).AddComponent<UnityEngine.UI.Text>();
        menu.HelpText = Rig.Child(menuGO, "Help", Vector3.zero).AddComponent<UnityEngine.UI.Text>();
        // The limits are character counts. 15 is the length of the longest dotted IPv4 address,
        // such as 255.255.255.255.
        menu.IPField = Field(menuGO, "IPField", 15);
        menu.NameField = Field(menuGO, "NameField", 11);
        menu.MatchField = Field(menuGO, "MatchField", 5);
        // Two lobby seats, at x -2 and 2, 4 up and 4 ahead of the menu, in seat order.
        menu.PlayerPositions = new[] { Rig.Child(menuGO, "Seat1", new Vector3(-2, 4, 4)).transform, Rig.Child(menuGO, "Seat2", new Vector3(2, 4, 4)).transform };
        // BackButton is on the menu root, not a panel. As slot 0 it lands at (-4, 0.2, 3);
        // CPUButton, slot 1, lands at x -2.9.
        menu.BackButton = Button(menuGO, "BackButton", menu.OnBackPressed);
        menu.CPUButton = Button(menu.MainMenu, "CPUButton", menu.OnCPUPressed);
        Button(menu.MainMenu, "LANButton", menu.OnLanPressed);
        Button(menu.MainMenu, "ListButton", menu.OnListPressed);
        Button(menu.MainMenu, "QuickMatchButton", menu.OnQuickMatchPressed);
        Button(menu.LANMenu, "HostButton", menu.OnHostPressed);
        Button(menu.LANMenu, "JoinLANButton", menu.OnJoinLANPressed);
        Button(menu.IPMenu, "IPButton", menu.OnIPPressed);
        Button(menu.IPMenu, "JoinButton", menu.OnJoinPressed);
        Button(menu.ListMenu, "MatchHostButton", menu.OnMatchHostPressed);
        Button(menu.ListMenu, "MatchJoinMenuButton", menu.OnMatchJoinMenuPressed);
        Button(menu.PasswordMenu, "MatchNameButton", menu.OnMatchNamePressed);
        Button(menu.PasswordMenu, "MatchJoinButton", menu.OnMatchJoinPressed);

        // Server picker. The loop copies i into region because a for variable is shared by all
        // iterations. Without the copy, every lambda would see 3 and index past the three regions.
        ServerSelectMenu servers = Rig.Child(menuGO, "ServerSelect", Vector3.zero).AddComponent<ServerSelectMenu>();
        servers.CheckMarks = new GameObject[3];
        string[] regions = { "Americas", "Europe", "Asia" };
        for (int i = 0; i < 3; i++)
        {
            int region = i;
            // Each check mark starts hidden and plays its "checked" clip when shown.
            servers.CheckMarks[i] = Shown(servers.gameObject, regions[i] + "Check", "checked");
            Button(servers.gameObject, regions[i] + "Button", () => servers.SetServer(region));
        }
        // Slot 16, after the thirteen menu buttons and the three region buttons. 16 % 8 = 0 and 16
        // / 8 = 2 give (-4, 1.4, 3), the start of the third row.
        Button(menu.MainMenu, "ServersButton", servers.ToggleVisible);

        NetworkChecker checker = new GameObject("NetworkChecker").AddComponent<NetworkChecker>();
        // The player-count text sits on a hidden child, so it appears only when a script shows
        // MatchOpen.
        checker.PlayerCountTM = Shown(checker.gameObject, "MatchOpen", "shown").AddComponent<TextMesh>();

        // The offline result panel is filled while inactive and activated once all seven
        // references are set.
        GameObject offline = new GameObject("EndMatchOffline");
        offline.SetActive(false);
        EndMatchMultiMenuOffline result = offline.AddComponent<EndMatchMultiMenuOffline>();
        result.PlayerAvatarIcon = Rig.Child(offline, "PlayerAvatar", Vector3.zero).AddComponent<MeshRenderer>();
        result.OpponentAvatarIcon = Rig.Child(offline, "OpponentAvatar", Vector3.zero).AddComponent<MeshRenderer>();
        result.TitleTM = Rig.Child(offline, "Title", Vector3.zero).AddComponent<TextMesh>();
        result.PlayerNameTM = Rig.Child(offline, "PlayerName", Vector3.zero).AddComponent<TextMesh>();
        result.OpponentNameTM = Rig.Child(offline, "OpponentName", Vector3.zero).AddComponent<TextMesh>();
        result.PlayerScoreTM = Rig.Child(offline, "PlayerScore", Vector3.zero).AddComponent<TextMesh>();
        result.OpponentScoreTM = Rig.Child(offline, "OpponentScore", Vector3.zero).AddComponent<TextMesh>();
        offline.SetActive(true);

        // Min, max and match size are all 2, so a match needs exactly two players.
        MultiplayerLobbyManager manager = new GameObject("LobbyManager").AddComponent<MultiplayerLobbyManager>();
        manager.lobbyScene = "MultiplayerLobby";
        manager.playScene = "Multiplayer";
        manager.offlineScene = "MultiplayerLobby";
        manager.minPlayers = 2;
        manager.maxPlayers = 2;
        manager.matchSize = 2;
        manager.lobbyPlayerPrefab = s_LobbyPlayer;
        manager.gamePlayerPrefab = s_GamePlayer;
        // The ball is added as a spawnable prefab, separate from the lobby and game player
        // prefabs.
        manager.spawnPrefabs.Add(s_Ball);
        // Activated last, once every other lobby object exists.
        menuGO.SetActive(true);
    }

    // The seat of one player in the lobby: name, avatar and the ready marker, which is its button.
    private static LobbyPlayerData LobbyPlayerPrefab()
    {
        // One lobby seat. Its root renderer is the avatar, and the ready marker is a child that is
        // both the button and the ready renderer.
        return Host.Prefab("LobbyPlayer", go =>
        {
            go.AddComponent<NetworkIdentity>();
            go.AddComponent<MeshRenderer>();
            GameObject ready = Rig.Child(go, "ReadyButton", Vector3.zero);
            // A thin 1 × 1 × 0.1 box as the pointer's click target.
            ready.AddComponent<BoxCollider>().size = new Vector3(1, 1, 0.1f);
            // The sender is the clicked marker. GetComponentInParent searches it and its
            // ancestors, so the toggle reaches the LobbyPlayerData on this seat's root.
            ready.AddComponent<VRButton>().UnityTriggerClicked.AddListener(sender => ((Component)sender).GetComponentInParent<LobbyPlayerData>().ToggleReady());
            LobbyPlayerData data = go.AddComponent<LobbyPlayerData>();
            data.NameTM = Rig.Child(go, "PlayerName", new Vector3(0, 1, 0)).AddComponent<TextMesh>();
            // AvatarMR is the root's own renderer, added above; ReadyMR is a second renderer on
            // the marker.
            data.AvatarMR = go.GetComponent<MeshRenderer>();
            data.ReadyMR = ready.AddComponent<MeshRenderer>();
        }).GetComponent<LobbyPlayerData>();
    }

    // The game player; an AI's head and paddles are moved by AIPlayer, from 9 below its seat.
    private static GameObject GamePlayerPrefab()
    {
        // If a player stands at seat 1 (0, 3, -10), its head child starts at (0, -6, -10).
        return Host.Prefab("GamePlayer", go =>
        {
            go.AddComponent<NetworkIdentity>();
            NetworkPlayer player = go.AddComponent<NetworkPlayer>();
            // Host.Set is given field names as strings. These must match NetworkPlayer's fields
            // exactly: the compiler does not check them.
            Host.Set(player, "m_Head", Rig.Child(go, "Head", new Vector3(0, -9, 0)).transform);
            Host.Set(player, "m_LeftPaddle", Paddle(go, "LeftPaddle").transform);
            Host.Set(player, "m_RightPaddle", Paddle(go, "RightPaddle").transform);
        });
    }

    /// <summary>
    /// The networked ball. Its body is kinematic, so forces and collisions do not move it, and its
    /// collider radius is 0.5.
    /// </summary>
    private static GameObject BallPrefab()
    {
        return Host.Prefab("NetBall", go =>
        {
            go.tag = Tag.Ball;
            go.AddComponent<NetworkIdentity>();
            go.AddComponent<SphereCollider>().radius = 0.5f;
            go.AddComponent<Rigidbody>().isKinematic = true;
            go.AddComponent<BallVelocityNet>();
        });
    }

    // ---- Multiplayer (the play scene) ----
    private static void BuildMatch()
    {
        // Reset so the end-menu buttons count from slot 0. Their slot positions are overridden
        // below anyway.
        s_Buttons = 0;
        BuildRig();
        // Solid walls half a unit outside the play space: the floor's top is at -2, the ceiling's
        // underside at 8, the side walls' inner faces at ±6 and the back walls' at ±13. Only the
        // back walls get a tag.
        Wall("Floor", new Vector3(0, -2.5f, 0), new Vector3(14, 1, 28), null);
        Wall("Ceiling", new Vector3(0, 8.5f, 0), new Vector3(14, 1, 28), null);
        Wall("LeftWall", new Vector3(-6.5f, 3, 0), new Vector3(1, 12, 28), null);
        Wall("RightWall", new Vector3(6.5f, 3, 0), new Vector3(1, 12, 28), null);
        Wall("BackWall1", new Vector3(0, 3, -13.5f), new Vector3(14, 12, 1), Tag.BackWall);
        Wall("BackWall2", new Vector3(0, 3, 13.5f), new Vector3(14, 12, 1), Tag.BackWall);
        // A trigger 13 × 11 × 27 centred at (0, 3, 0). It spans x ±6.5, y -2.5 to 8.5 and z ±13.5,
        // reaching the middle of every wall, so it encloses the whole space.
        GameObject bounds = Box(null, "Bounds", new Vector3(0, 3, 0), new Vector3(13, 11, 27), true);
        bounds.tag = Tag.Bounds;
        // A marker at the arena's middle, found by its tag.
        new GameObject("Center") { tag = Tag.Center }.transform.position = new Vector3(0, 3, 0);

        GameObject seat1 = new GameObject("Seat1");
        seat1.transform.position = new Vector3(0, 3, -10);
        seat1.AddComponent<NetworkStartPosition>();
        GameObject seat2 = new GameObject("Seat2");
        seat2.transform.position = new Vector3(0, 3, 10);
        // Rotated 180° about y, so seat 2 faces -z. Both seats are network start positions.
        seat2.transform.rotation = Quaternion.Euler(0, 180, 0);
        seat2.AddComponent<NetworkStartPosition>();

        for (int i = 0; i < 2; i++)
        {
            // Goal triggers 12 × 10 × 2.4 at z ∓11.8. Goal 0 spans z -13 to -10.6, from the back
            // wall's face to just behind seat 1 at -10, across the full width and height. Goal
            // numbers are 0-based, while player IDs below are 1-based.
            Net(Box(null, "Goal" + (i + 1), new Vector3(0, 3, i == 0 ? -11.8f : 11.8f), new Vector3(12, 10, 2.4f), true)).AddComponent<Goal>().m_GoalNum = i;
        }

        BallShooter_Network[] cannons = new BallShooter_Network[2];
        PopupManager[] popups = new PopupManager[2];
        List<EndMatchMultiMenu> menus = new List<EndMatchMultiMenu>();
        for (int i = 0; i < 2; i++)
        {
            string p = "P" + (i + 1);
            // side is -1 for player 1 and +1 for player 2. The cannon and end menu positions below
            // scale by it.
            float side = i == 0 ? -1 : 1;
            GameObject cannon = Net(new GameObject("Cannon" + (i + 1)));
            // Cannon 1 sits at z 4, on seat 2's half, across the centre from seat 1 at z -10.
            // Cannon 2 sits at z -4.
            cannon.transform.position = new Vector3(0, 6, -4 * side);
            cannon.AddComponent<Animation>();
            // An empty two-level child chain, canona then canonrotate, under the cannon.
            Rig.Child(Rig.Child(cannon, "canona", Vector3.zero), "canonrotate", Vector3.zero);
            cannons[i] = cannon.AddComponent<BallShooter_Network>();
            // 1-based, like the seat order: cannon index 0 is player 1.
            cannons[i].PlayerID = i + 1;
            Host.Set(cannons[i], "m_Ball", s_Ball);

            popups[i] = Net(new GameObject(p + "Popups")).AddComponent<PopupManager>();
            // The array order is won, lost, countdown. Each popup starts hidden and plays "show"
            // when shown.
            Host.Set(popups[i], "m_Popups", new[] { Shown(popups[i].gameObject, p + "Won", "show"), Shown(popups[i].gameObject, p + "Lost", "show"), Shown(popups[i].gameObject, p + "Countdown", "show") });

            GameObject menuGO = Net(new GameObject(p + "EndMenu"));
            // Player 1's end menu is at z -8, 2 ahead of seat 1; player 2's is at z 8.
            menuGO.transform.position = new Vector3(0, 4, 8 * side);
            EndMatchMultiMenu menu = menuGO.AddComponent<EndMatchMultiMenu>();
            menu.PlayerIDOwner = i + 1;
            // Button still takes a slot and sets a world position. The local position then puts
            // Rematch 1 left and MainMenu 1 right of the menu's centre.
            Button(menuGO, p + "Rematch", menu.RematchPressed).transform.localPosition = new Vector3(-1, 0, 0);
            Button(menuGO, p + "MainMenu", menu.MainMenuPressed).transform.localPosition = new Vector3(1, 0, 0);
            menus.Add(menu);
        }

        // The 3D board has no NetworkIdentity, unlike the manager, which holds it as its only
        // entry.
        Scoreboard3D board = new GameObject("Scoreboard3D").AddComponent<Scoreboard3D>();
        Host.Set(board, "m_GameStars01", Shown(board.gameObject, "GameStars01", "show"));
        Host.Set(board, "m_GameStars02", Shown(board.gameObject, "GameStars02", "show"));
        // One hidden object per score value, named Score01=0 upward.
        Host.Set(board, "m_Score01", Digits(board.gameObject, "Score01="));
        Host.Set(board, "m_Score02", Digits(board.gameObject, "Score02="));
        ScoreboardManager scores = Net(new GameObject("Scoreboard")).AddComponent<ScoreboardManager>();
        Host.Set(scores, "m_Scoreboards", new[] { board });

        Net(new GameObject("NetworkSound")).AddComponent<NetworkSound>();
        // The game gets each per-player array in seat order, with index 0 for player 1.
        MultiplayerGame game = Net(new GameObject("MultiplayerGame")).AddComponent<MultiplayerGame>();
        Host.Set(game, "m_ScoreboardManager", scores);
        Host.Set(game, "m_PopupManagers", popups);
        Host.Set(game, "m_EndMatchMenus", menus);
        Host.Set(game, "m_BallShooters", cannons);

        GameObject pause = new GameObject("PauseMenu");
        // The pause panel starts hidden and plays "show" when shown.
        pause.AddComponent<PauseMenuMulti>().PauseMenuPrefab = Shown(pause, "PauseMenuPanel", "show");

        GameObject spectator = new GameObject("SpectatorCameras");
        // Built inactive so SpecatorGUI_Multi is set up before it starts. Its Cameras list starts
        // empty; the four views are hidden children with cameras.
        spectator.SetActive(false);
        SpecatorGUI_Multi gui = spectator.AddComponent<SpecatorGUI_Multi>();
        gui.Cameras = new List<GameObject>();
        gui.buttonStyle = new GUIStyle();
        foreach (string view in new[] { "CamPlayer1", "CamPlayer2", "CamTop", "CamRotating" })
        {
            Shown(spectator, view, "view").AddComponent<Camera>();
        }
        spectator.SetActive(true);
    }

    // ---- parts ----

    // The local player's rig: head camera and two tracked controllers, each with a laser pointer and
    // a hidden paddle (shown in a match by PlayerControllerNet).
    private static void BuildRig()
    {
        GameObject root = new GameObject("[CameraRig]");
        // The rig stays inactive until PlayerControllerNet has every controller, paddle and
        // pointer.
        root.SetActive(false);
        GameObject head = Rig.Child(root, "Camera (head)", new Vector3(0, 1.6f, 0));
        head.tag = "MainCamera";
        PlayerControllerNet pc = root.AddComponent<PlayerControllerNet>();
        pc.Camera = head.AddComponent<Camera>();
        GameObject[] controllers = new GameObject[2], paddles = new GameObject[2], pointers = new GameObject[2];
        for (int i = 0; i < 2; i++)
        {
            // Left at x -0.3, right at x 0.3, both 1.2 up and 0.3 ahead.
            controllers[i] = Rig.Child(root, i == 0 ? "Controller (left)" : "Controller (right)", new Vector3(i == 0 ? -0.3f : 0.3f, 1.2f, 0.3f));
            // Device1 tracks the left controller and Device2 the right.
            controllers[i].AddComponent<SteamVR_TrackedObject>().index = i == 0 ? SteamVR_TrackedObject.EIndex.Device1 : SteamVR_TrackedObject.EIndex.Device2;
            pointers[i] = Rig.Child(controllers[i], "Pointer", Vector3.zero);
            pointers[i].AddComponent<LaserPointer>();
            paddles[i] = Paddle(controllers[i], i == 0 ? "LeftPaddle" : "RightPaddle");
            // A 90° turn about x maps local up to +z, so the paddle's face normal points along the
            // controller's forward.
            paddles[i].transform.localRotation = Quaternion.Euler(90, 0, 0);
        }
        Host.Set(pc, "m_LeftController", controllers[0]);
        Host.Set(pc, "m_RightController", controllers[1]);
        Host.Set(pc, "m_Paddles", paddles);
        Host.Set(pc, "m_Pointers", pointers);
        root.SetActive(true);
    }

    // A hidden paddle whose trigger meets the ball; its face normal is its local up.
    private static GameObject Paddle(GameObject parent, string name)
    {
        GameObject paddle = Rig.Child(parent, name, Vector3.zero);
        paddle.tag = Tag.Paddle;
        paddle.SetActive(false);
        BoxCollider box = paddle.AddComponent<BoxCollider>();
        // 0.6 × 0.04 × 0.6, thin along local y, the face normal.
        box.size = new Vector3(0.6f, 0.04f, 0.6f);
        box.isTrigger = true;
        paddle.AddComponent<PaddleVelocity>();
        paddle.AddComponent<PaddleVelocityNet>();
        return paddle;
    }

    /// <summary>
    /// Adds a NetworkIdentity and returns the same object so calls can chain.
    /// </summary>
    private static GameObject Net(GameObject go)
    {
        go.AddComponent<NetworkIdentity>();
        return go;
    }

    private static GameObject Box(GameObject parent, string name, Vector3 position, Vector3 size, bool trigger)
    {
        // A child is first placed at local zero; the next line then sets its world position in
        // both cases.
        GameObject go = parent == null ? new GameObject(name) : Rig.Child(parent, name, Vector3.zero);
        go.transform.position = position;
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.size = size;
        box.isTrigger = trigger;
        return go;
    }

    private static void Wall(string name, Vector3 position, Vector3 size, string tag)
    {
        GameObject wall = Box(null, name, position, size, false);
        // Walls are put on the Level layer, looked up by name.
        wall.layer = LayerMask.NameToLayer(Layer.Level);
        if (tag != null) wall.tag = tag;
    }

    // A hidden object that plays its animation (prints) whenever it is shown.
    private static GameObject Shown(GameObject parent, string name, string clip)
    {
        GameObject go = Rig.Child(parent, name, Vector3.zero);
        go.SetActive(false);
        Animation animation = go.AddComponent<Animation>();
        // The clip is a fresh, empty AnimationClip with only the given name.
        animation.clip = new AnimationClip { name = clip };
        animation.playAutomatically = true;
        return go;
    }

    private static GameObject[] Digits(GameObject board, string prefix)
    {
        // Length POINTS_FOR_GAME + 1, so the index equals the score. With a value of 5, this gives
        // six objects, from prefix0 to prefix5.
        GameObject[] digits = new GameObject[MultiplayerGame.POINTS_FOR_GAME + 1];
        for (int i = 0; i < digits.Length; i++) digits[i] = Shown(board, prefix + i, "show");
        return digits;
    }

    private static UnityEngine.UI.InputField Field(GameObject parent, string name, int limit)
    {
        UnityEngine.UI.InputField field = Rig.Child(parent, name, Vector3.zero).AddComponent<UnityEngine.UI.InputField>();
        // The most characters the field accepts.
        field.characterLimit = limit;
        return field;
    }

    // A pointer button, each at its own place on a wall 3 ahead of the player.
    private static GameObject Button(GameObject parent, string name, System.Action onClick)
    {
        GameObject button = Rig.Child(parent, name, Vector3.zero);
        // n counts every button in the scene, so two panels never share a slot.
        int n = s_Buttons++;
        // Eight slots per row, 1.1 apart from x -4; rows 0.6 apart from y 0.2; 3 ahead of the
        // parent. Slot 9, MatchHostButton, lands at x -2.9, y 0.8.
        button.transform.position = parent.transform.position + new Vector3(-4 + (n % 8) * 1.1f, 0.2f + (n / 8) * 0.6f, 3);
        button.AddComponent<BoxCollider>().size = new Vector3(1, 0.5f, 0.1f);
        // The clicked sender is ignored; only the given action runs.
        button.AddComponent<VRButton>().UnityTriggerClicked.AddListener(sender => onClick());
        return button;
    }
}
