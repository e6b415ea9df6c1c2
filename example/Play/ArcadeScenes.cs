// The arcade (training) scene, build index 2: the rig with its touchpad menus, the arcade mode and its
// UI (start and game-over menus with their RaycastButtons, countdown, wave timer, energy bars), the
// cannon, the goal behind the player, the game-over zone, the pause menu; and the prefabs the arcade
// scripts load: the level waves GameMode/TrainingWaves/Level01 and Level02, the ball, the break
// effects and the energy orb. Blocks stand on the line straight ahead of the player's head (x 0,
// y 1.6) and move toward the player along -z, as ArcadeGameOverZone has them: the player stands at
// z -54, the zone is at -50, so its alert is seen from -40 and faster from -45 and -48.
using System.Collections.Generic;
using UnityEngine;

public static class ArcadeScenes
{
    public const float LineY = 1.6f;
    public const float PlayerZ = -54f;
    public const float ZoneZ = PlayerZ + 4;

    public static void Register()
    {
        Host.RegisterScene("Arcade", 2, Build);
        Host.RegisterPrefab("InGame/ball_01", Host.Prefab("ball_01", go =>
        {
            go.tag = Tag.Ball;
            go.AddComponent<SphereCollider>().radius = 0.25f;
            go.AddComponent<Rigidbody>().useGravity = false;
            go.AddComponent<BallVelocity>();
            go.AddComponent<Ball>();
        }));
        Host.RegisterPrefab("InGame/boxbreakeffect", Effect("boxbreakeffect"));
        Host.RegisterPrefab("InGame/boxbreak_explosion_effect", Effect("boxbreak_explosion_effect"));
        Host.RegisterPrefab("InGame/Energy_Medium", Host.Prefab("Energy_Medium", go =>
        {
            SphereCollider orb = go.AddComponent<SphereCollider>();
            orb.isTrigger = true;
            orb.radius = 0.25f;
            go.AddComponent<Rigidbody>().useGravity = false;
            go.AddComponent<Energy>().m_EnergyType = EnergyType.MEDIUM;
        }));
        // Level 1: four energy blocks; then an energy block, an exploding block beside a block, and
        // farther back two energy blocks and a block.
        Wave("Level01/Wave01", 1, typeof(EnergyBlock), typeof(EnergyBlock), typeof(EnergyBlock), typeof(EnergyBlock));
        Wave("Level01/Wave02", 2, typeof(EnergyBlock), typeof(ExplodeBlock), typeof(Block), null, null,
            typeof(EnergyBlock), null, typeof(EnergyBlock), null, typeof(Block));
        // Level 2: a hard block before a block, then a ball block before a block.
        Wave("Level02/Wave01", 3, typeof(HardBlock), typeof(Block));
        Wave("Level02/Wave02", 4, typeof(BallBlock), typeof(Block));
    }

    private static GameObject Effect(string name)
    {
        return Host.Prefab(name, go =>
        {
            go.AddComponent<ParticleSystem>();
            go.AddComponent<ParticleSystemAutoDestroy>();
        });
    }

    // Blocks every 2 units from z -38 (16 ahead of the player) on the line (a null leaves a gap), each
    // moving toward the player.
    private static void Wave(string level, int id, params System.Type[] blocks)
    {
        Host.RegisterPrefab("GameMode/TrainingWaves/" + level, Host.Prefab(level.Substring(8), go =>
        {
            ArcadeWave wave = go.AddComponent<ArcadeWave>();
            wave.waveID = id;
            wave.Blocks = new List<GameObject>();
            for (int i = 0; i < blocks.Length; i++)
            {
                if (blocks[i] == null) continue;
                GameObject block = Rig.Child(go, blocks[i].Name + i, new Vector3(0, LineY, PlayerZ + 16 + 2 * i));
                block.AddComponent<MeshRenderer>();
                block.AddComponent<BoxCollider>();
                block.AddComponent<MoveTutorialBlocks>().MoveSpeed = 0.3f;
                block.AddComponent(blocks[i]);
            }
        }));
    }

    public static void Build()
    {
        PlayerController pc = Rig.Build();
        pc.transform.position = new Vector3(0, 0, PlayerZ);
        Rig.AddTouchPadMenus(pc);
        TutorialScenes.Build(pc);

        GameObject game = new GameObject("ArcadeGame");
        ArcadeMode mode = game.AddComponent<ArcadeMode>();
        game.AddComponent<ArcadeScoreManager>();
        Host.Set(mode, "m_ArcadeEventHandler", game.AddComponent<ArcadeEventHandler>());
        game.AddComponent<EnergyController>();
        game.AddComponent<SceneTransitionManager>();
        mode.Waves = new List<ArcadeWave>
        {
            Resources.Load<GameObject>("GameMode/TrainingWaves/Level01/Wave01").GetComponent<ArcadeWave>(),
            Resources.Load<GameObject>("GameMode/TrainingWaves/Level01/Wave02").GetComponent<ArcadeWave>(),
        };

        // The cannon, above the blocks' way, turns to the head (the rig's first child) and shoots.
        GameObject cannon = new GameObject("Cannon");
        cannon.transform.position = new Vector3(0, 4, PlayerZ + 10);
        SingleBallSpawner spawner = cannon.AddComponent<SingleBallSpawner>();
        spawner.Cannon = cannon.AddComponent<Animation>();
        spawner.BallPrefab = Resources.Load<GameObject>("InGame/ball_01");
        spawner.HeadObj = pc.gameObject;
        mode.BallSpawner = spawner;

        GameObject goal = new GameObject("Goal");
        goal.transform.position = new Vector3(0, LineY, PlayerZ - 3);
        goal.AddComponent<BoxCollider>().isTrigger = true;
        goal.GetComponent<BoxCollider>().size = new Vector3(20, 20, 1);
        goal.AddComponent<SinglePlayerGoal>();

        // A block that reaches the zone ends the game; the kinematic body lets the blocks trigger it, and
        // the laser pointers' rays pass it (layer Ignore Raycast).
        GameObject zone = new GameObject("GameOverZone");
        zone.layer = 2;
        zone.transform.position = new Vector3(0, LineY, PlayerZ + 4);
        BoxCollider zoneBox = zone.AddComponent<BoxCollider>();
        zoneBox.isTrigger = true;
        zoneBox.size = new Vector3(20, 20, 1);
        zone.AddComponent<Rigidbody>().isKinematic = true;
        ArcadeGameOverZone over = zone.AddComponent<ArcadeGameOverZone>();
        over.AlertZone = Rig.Child(zone, "Alert", Vector3.zero);
        over.AlertZone.AddComponent<AudioSource>();
        over.AlertZone.SetActive(false);
        over.AR = zone.AddComponent<Animator>();
        mode.GameOverZone = zone;

        BuildUI();
        BuildPause(game);
        new GameObject("Readout").AddComponent<ArcadeReadout>();
    }

    private static void BuildUI()
    {
        GameObject ui = new GameObject("ArcadeUI");
        ui.transform.position = new Vector3(0, 0, PlayerZ);
        ArcadeUIManager manager = ui.AddComponent<ArcadeUIManager>();
        manager.StartMenu = Rig.Child(ui, "StartMenu", Vector3.zero);
        Button<StartArcadeGameButton>(manager.StartMenu, "StartButton", 0.3f);
        manager.GameOverMenu = Rig.Child(ui, "GameOverMenu", Vector3.zero);
        manager.NextLevelButton = Button<NextLevelButton>(manager.GameOverMenu, "NextLevel", -1.5f).gameObject;
        Button<ReplayArcadeGameButton>(manager.GameOverMenu, "Replay", -0.5f);
        Button<MainMenuArcadeButton>(manager.GameOverMenu, "MainMenu", 0.5f).LobbyScene = "Lobby";
        Button<ClearProgressButton>(manager.GameOverMenu, "ClearProgress", 1.5f);
        manager.GameOverMenu.SetActive(false);

        manager.NumberAnimation = Rig.Child(ui, "Countdown", Vector3.zero);
        manager.NumberAnimation.AddComponent<Animation>();
        manager.NumberAnimation.SetActive(false);
        manager.WaveTimerText = Rig.Child(ui, "WaveTimer", Vector3.zero).AddComponent<TextMesh>();
        manager.WaveClearAnimation = Rig.Child(ui, "WaveCleared", Vector3.zero).AddComponent<Animation>();
        manager.WinAnimation = Rig.Child(ui, "Win", Vector3.zero).AddComponent<Animation>();
        manager.LoseAnimation = Rig.Child(ui, "Lose", Vector3.zero).AddComponent<Animation>();
        manager.UIAvatarDisplay = new Material();
        manager.BallUI = new List<GameObject>();

        // Twenty bars of 5 energy each.
        EnergyUI energy = Rig.Child(ui, "EnergyBars", Vector3.zero).AddComponent<EnergyUI>();
        energy.Bars = true;
        for (int i = 0; i < 20; i++) Rig.Child(energy.gameObject, "Bar" + i, Vector3.zero);
    }

    // A menu button 4 units ahead of the controllers, at the given x.
    public static T Button<T>(GameObject menu, string name, float x) where T : RaycastButtons
    {
        GameObject go = Rig.Child(menu, name, new Vector3(x, 1.2f, 4));
        go.AddComponent<BoxCollider>().size = new Vector3(0.8f, 0.4f, 0.1f);
        T button = go.AddComponent<T>();
        button.ButtonAnims = go.AddComponent<Animation>();
        return button;
    }

    // The pause menu's two VR buttons call its PauseUIHandler.
    public static PauseMenuSinglePlayer BuildPause(GameObject game)
    {
        GameObject menu = Host.Prefab("PauseMenu", go =>
        {
            go.transform.position = new Vector3(0, 0, PlayerZ);
            PauseUIHandler handler = go.AddComponent<PauseUIHandler>();
            PauseButton(go, "Resume", 0.3f).UnityTriggerClicked.AddListener(o => handler.UnPause());
            PauseButton(go, "Lobby", -0.5f).UnityTriggerClicked.AddListener(o => handler.LoadLobby());
        });
        PauseMenuSinglePlayer pause = game.AddComponent<PauseMenuSinglePlayer>();
        pause.PauseMenuPrefab = menu;
        return pause;
    }

    private static VRButton PauseButton(GameObject menu, string name, float x)
    {
        GameObject go = Rig.Child(menu, name, new Vector3(x, 1.2f, 3));
        go.AddComponent<BoxCollider>().size = new Vector3(0.6f, 0.3f, 0.1f);
        go.AddComponent<Animation>();
        return go.AddComponent<VRButton>();
    }
}

// The host's readout of the arcade and endless state a player sees on the HUD and menus: one line
// per change.
public class ArcadeReadout : MonoBehaviour
{
    private readonly Dictionary<string, string> m_Shown = new Dictionary<string, string>();
    private float m_Energy = -1;

    private void LateUpdate()
    {
        ArcadeGameOverZone zone = FindObjectOfType<ArcadeGameOverZone>();
        Show("alert", zone.AlertZone.activeSelf ? "blinking at speed " + zone.AR.speed + ", pitch " + zone.AlertZone.GetComponent<AudioSource>().pitch : "off");
        PlayerController pc = FindObjectOfType<PlayerController>();
        Show("left hand", PowerUp(pc.GetLeftPaddle()));
        Show("right hand", PowerUp(pc.GetRightPaddle()));
        Laser[] lasers = FindObjectsOfType<Laser>();
        Show("in flight", FindObjectsOfType<BallVelocity>().Length + " ball(s), " + lasers.Length + " laser(s), "
            + System.Array.FindAll(lasers, l => l.CurrentSpeed > 0).Length + " moving");

        // Energy in whole bars of 5, and every spend or gain (read, not made: the scene holds it).
        float energy = FindObjectOfType<EnergyController>().m_CurrentEnergy;
        if (m_Energy < 0 || Mathf.Abs(energy - m_Energy) >= 5 || (energy <= 0 && m_Energy > 0))
        {
            Host.Print("[arcade] energy: " + (m_Energy < 0 ? "" : m_Energy.ToString("0.#") + " -> ") + energy.ToString("0.#"));
            m_Energy = energy;
        }

        BlockGenerator faces = FindObjectOfType<BlockGenerator>();
        if (faces != null) Show("faces placed", faces.GeneratedWaves.ToString());
        ArcadeMode mode = FindObjectOfType<ArcadeMode>();
        if (mode == null) return;
        Show("level", mode.CurrentLevel.ToString());
        Show("wave", mode.CurrentWave == null ? "none" : mode.CurrentWaveIndex + " of " + mode.Waves.Count);
        Show("blocks left", mode.CurrentWave == null ? "-" : mode.CurrentWave.Blocks.FindAll(b => b != null).Count.ToString());
        Show("balls", Singleton<ArcadeScoreManager>.I.CurrentBalls.ToString());
        Show("saved ArcadeLevel", PlayerPrefs.HasKey("ArcadeLevel") ? PlayerPrefs.GetInt("ArcadeLevel").ToString() : "none");
        Show("game-over menu", Singleton<ArcadeUIManager>.I.GameOverMenu.activeSelf ? "shown" : "hidden");
    }

    private static string PowerUp(HandController hand)
    {
        if (!hand.gameObject.activeInHierarchy) return "away";
        if (hand.ActivePowerUp != null) return hand.ActivePowerUp.Type + (hand.ActivePowerUp is BigPaddle ? " (scale " + hand.ActivePowerUp.transform.localScale + ")" : "");
        GameObject paddle = hand.DefaultPaddles.Find(p => p.activeSelf);
        return paddle == null ? "none" : paddle.name;
    }

    private void Show(string key, string value)
    {
        string old;
        if (m_Shown.TryGetValue(key, out old) && old == value) return;
        m_Shown[key] = value;
        Host.Print("[arcade] " + key + ": " + (old == null ? "" : old + " -> ") + value);
    }
}
