// The main lobby (build index 0): the rig, the GameManager with its network holder and audio, the lobby menu's
// panels, avatars and level buttons, and the music player; its buttons are VRButtons wired as in the editor.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Registers the lobby under build index 0, along with the game-mode and message prefabs it loads
/// by Resources path, and builds the scene in code: each button is a child object whose
/// trigger-click event is bound to a LobbyMenu, GameManager or MusicPlayerUI method.
/// </summary>
public static class LobbyScenes
{
    public static void Register()
    {
        Host.RegisterScene("Lobby", 0, BuildLobby);
        // Each prefab carries only its one component; the path string is the key that
        // Resources.Load must use later.
        Host.RegisterPrefab("GameMode/SinglePlayerGame", Host.Prefab("SinglePlayerGame", go => go.AddComponent<SinglePlayerGame>()));
        Host.RegisterPrefab("GameMode/MultiplayerGame", Host.Prefab("MultiplayerGame", go => go.AddComponent<MultiplayerGame>()));
        Host.RegisterPrefab("OutGame/RemoveHMDMessage", Host.Prefab("RemoveHMDMessage", go => go.AddComponent<Canvas>()));
    }

    static void BuildLobby()
    {
        // The rig is built first because the paddles switched off below come from it.
        PlayerController pc = Rig.Build();
        pc.GetLeftPaddle().gameObject.SetActive(false);
        pc.GetRightPaddle().gameObject.SetActive(false);

        GameManager gm = new GameObject("GameManager").AddComponent<GameManager>();
        // Host.Set takes the member's name as a string, so these strings must match GameManager's
        // own fields; renaming a field there means changing them here.
        Host.Set(gm, "m_InGame", Rig.Child(gm.gameObject, "InGame", Vector3.zero).AddComponent<InGame>());
        Host.Set(gm, "m_OutGame", Rig.Child(gm.gameObject, "OutGame", Vector3.zero).AddComponent<OutGame>());
        Host.Set(gm, "m_NetworkManager", Rig.Child(gm.gameObject, "NetworkManager", Vector3.zero).AddComponent<NetworkManager_CP>());
        Rig.Child(gm.gameObject, "AudioManager", Vector3.zero).AddComponent<AudioManager>();
        // Nothing in the scripts calls these: buttons wired to them in the editor.
        GameObject setup = new GameObject("GameSetup");
        // These three sit in a row at y 3, from x 2 to 3, 0.5 apart.
        Button(setup, "StartSingleGame", new Vector3(2, 3, 3)).AddListener(o => gm.StartSinglePlayerGame());
        Button(setup, "ShowHMDMessage", new Vector3(2.5f, 3, 3)).AddListener(o => gm.ShowRemoveHMDMessage(true));
        Button(setup, "HideHMDMessage", new Vector3(3, 3, 3)).AddListener(o => gm.ShowRemoveHMDMessage(false));

        GameObject lobby = new GameObject("LobbyMenu");
        LobbyMenu menu = lobby.AddComponent<LobbyMenu>();
        menu.SingleplayerScene = "Endless";
        menu.MultiplayerScene = "MultiplayerLobby";
        menu.TrainingScene = "Arcade";

        menu.ModeSelect = Rig.Child(lobby, "ModeSelect", Vector3.zero);
        // The three mode buttons stand at x -1, 0 and 1, two units up and three ahead.
        Button(menu.ModeSelect, "Singleplayer", new Vector3(-1, 2, 3)).AddListener(o => menu.SingleplayerPressed());
        Button(menu.ModeSelect, "Multiplayer", new Vector3(0, 2, 3)).AddListener(o => menu.MultiplayerPressed());
        Button(menu.ModeSelect, "Training", new Vector3(1, 2, 3)).AddListener(o => menu.TrainingModePressed());
        Button(lobby, "NameButton", new Vector3(0, 2.8f, 3)).AddListener(o => menu.OnPlayerNamePressed());
        menu.NameField = Rig.Child(lobby, "NameField", new Vector3(0, 3, 3)).AddComponent<InputField>();
        // A name longer than 12 characters is cut off by the field.
        menu.NameField.characterLimit = 12;
        menu.AvatarConfirm = Rig.Child(lobby, "AvatarConfirm", Vector3.zero);
        Button(menu.AvatarConfirm, "Ready", new Vector3(0, 0.5f, 3)).AddListener(o => menu.ReadyPressed());
        menu.BackButton = Rig.Child(lobby, "Back", new Vector3(-2, 0.5f, 3));
        // Wire is called on the stored Back object itself, because Button would make a new child
        // and return only its event, leaving BackButton without a click target.
        Wire(menu.BackButton, 0.3f).UnityTriggerClicked.AddListener(o => menu.BackPressed());

        HologramViewer holograms = Rig.Child(lobby, "Holograms", new Vector3(0, 3, 5)).AddComponent<HologramViewer>();
        // The four hologram panels go in this order, title, avatars, single-player levels and
        // multiplayer levels, all hidden by Panel.
        Host.Set(holograms, "m_Holograms", new[] { Panel(holograms.gameObject, "TitleHologram"), Panel(holograms.gameObject, "AvatarsHologram"),
            Panel(holograms.gameObject, "LevelsSingleHologram"), Panel(holograms.gameObject, "LevelsMultiHologram") });
        menu.HologramViewerRef = holograms;

        // Avatars holds four entries while AvatarNames holds five: slot 0 is the "none" panel,
        // shown from the start, and avatar i (1 to 4) is Avatars[i - 1] with its name in
        // AvatarNames[i].
        menu.Avatars = new GameObject[4];
        menu.AvatarNames = new GameObject[5];
        menu.AvatarNames[0] = Panel(lobby, "AvatarNameNone");
        menu.AvatarNames[0].SetActive(true);
        for (int i = 1; i <= 4; i++)
        {
            // The copy gives each lambda its own number; the for variable is shared by every
            // closure and would read 5 once the loop ends.
            int id = i;
            // i - 2.5 spreads the four avatars at x -1.5, -0.5, 0.5 and 1.5.
            GameObject avatar = Rig.Child(lobby, "Avatar" + id, new Vector3(i - 2.5f, 1.2f, 3));
            avatar.AddComponent<Spinner>();
            VRButton button = Wire(avatar, 0.5f);
            button.UnityPointerIn.AddListener(o => menu.AvatarPointerIn(avatar));
            button.UnityPointerOut.AddListener(o => menu.AvatarPointerOut(avatar));
            button.UnityTriggerClicked.AddListener(o => menu.AvatarSelected(id));
            menu.Avatars[i - 1] = avatar;
            menu.AvatarNames[i] = Panel(lobby, "AvatarName" + id);
        }

        // The level row: ConfigLevels shows each button and lays them out 0.1 apart.
        GameObject levels = Rig.Child(lobby, "Levels", new Vector3(0, 1.6f, 3));
        menu.LevelButtons = new LevelButton[5];
        for (int i = 1; i <= 5; i++)
        {
            // The same per-iteration copy as for the avatars; without it every level button would
            // call LevelSelected(6).
            int id = i;
            GameObject go = Rig.Child(levels, "Level" + id, Vector3.zero);
            go.SetActive(false);
            // The small capsule is the pointer's click target for the level button.
            CapsuleCollider capsule = go.AddComponent<CapsuleCollider>();
            capsule.radius = 0.04f;
            capsule.height = 0.1f;
            go.AddComponent<Spinner>();
            go.AddComponent<VRButton>().UnityTriggerClicked.AddListener(o => menu.LevelSelected(id));
            LevelButton level = go.AddComponent<LevelButton>();
            // Both the open and the locked panel start hidden; LevelButton holds both states.
            level.EnabledState = Panel(go, "Level" + id + "Open");
            level.DisabledState = Panel(go, "Level" + id + "Locked");
            menu.LevelButtons[i - 1] = level;
        }

        GameObject player = new GameObject("MusicPlayer");
        MusicPlayerUI music = player.AddComponent<MusicPlayerUI>();
        music.m_TrackNameTxt = Rig.Child(player, "TrackName", new Vector3(2, 2.5f, 3)).AddComponent<TextMesh>();
        // Prev and Next sit 0.3 to either side of the track name at x 2, just below it.
        Button(player, "MusicPrev", new Vector3(1.7f, 2.2f, 3)).AddListener(o => music.OnClickPrev());
        Button(player, "MusicNext", new Vector3(2.3f, 2.2f, 3)).AddListener(o => music.OnClickNext());
    }

    // A world-space panel, hidden until the scripts show it.
    static GameObject Panel(GameObject parent, string name)
    {
        GameObject go = Rig.Child(parent, name, Vector3.zero);
        go.AddComponent<Canvas>();
        go.SetActive(false);
        return go;
    }

    static UnityEvent<object> Button(GameObject parent, string name, Vector3 position)
    {
        // Plain buttons get a 0.3 cube collider; the click event is returned so callers can attach
        // a listener in one expression.
        return Wire(Rig.Child(parent, name, position), 0.3f).UnityTriggerClicked;
    }

    // A pointer-clickable button with the lobby's hover and click sounds.
    static VRButton Wire(GameObject go, float size)
    {
        // The collider is a cube with sides of the given size: 0.3 for plain buttons and 0.5 for
        // avatars.
        go.AddComponent<BoxCollider>().size = Vector3.one * size;
        VRButton button = go.AddComponent<VRButton>();
        // The sound fields are also set by name through Host.Set, and each clip is loaded from its
        // Resources path.
        Host.Set(button, "m_OnHoverSFX", Resources.Load<AudioClip>("Audio/Sfx/DorreZa/CP_SFX_BlockHit_C_01"));
        Host.Set(button, "m_OnClickSFX", Resources.Load<AudioClip>("Audio/Sfx/DorreZa/CP_SFX_PaddleInit_02"));
        return button;
    }
}
