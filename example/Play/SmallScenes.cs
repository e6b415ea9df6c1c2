// The small scenes of issue 8, one per part: the cannon mini-game, ball-shot practice, the solo
// prototype (with the desktop spectator), Pong, the two debug rooms, the desktop avatar pick and the
// solo results screen. Each builds only what its scripts look up.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each builder makes a scene from code and adds Watchers, which print what its scripts change.
/// </summary>
public static class SmallScenes
{
    // The result that the solo match hands to its results screen: the start arguments after the input
    // script give it (Program), else avatar 1 cleared in 83.456 s.
    public static uint ResultAvatar;
    public static bool ResultWon;
    public static int ResultMs;

    public static void Register()
    {
        // Program.Main calls Start, which runs this Register, before it reads the command-line
        // result. Values set before Register would be overwritten by these defaults.
        ResultAvatar = 1;
        ResultWon = true;
        ResultMs = 83456;
        // Scenes 5 to 12. The debug rooms are registered inline.
        Host.RegisterScene("MiniGame", 5, MiniGame);
        Host.RegisterScene("BallShot", 6, BallShot);
        Host.RegisterScene("Solo", 7, Solo);
        Host.RegisterScene("Pong", 8, Pong);
        Host.RegisterScene("DebugRoom", 9, () => { Rig.Build(); new GameObject("DebugRoom").AddComponent<DebugRoom>(); DebugBall(); });
        // The vibration room gets a 0.05 duration.
        Host.RegisterScene("DebugVibrationRoom", 10, () => { Rig.Build(); new GameObject("DebugVibrationRoom").AddComponent<DebugVibrationRoom>().Duration = 0.05f; });
        Host.RegisterScene("PickAvatar", 11, PickAvatarScene);
        Host.RegisterScene("SoloResults", 12, SoloResults);
        // A prefab with only a ParticleSystem is registered under this path, but only when
        // Resources.Load finds nothing there, so an existing resource takes precedence.
        if (Resources.Load("InGame/boxbreak_explosion_effect") == null)
            Host.RegisterPrefab("InGame/boxbreak_explosion_effect", Host.Prefab("boxbreak_explosion_effect", go => go.AddComponent<ParticleSystem>()));
    }

    // The lobby's cannon mini-game: its button toggles it; the right paddle replaces the right pointer.
    static void MiniGame()
    {
        PlayerController pc = Rig.Build();
        GameObject paddle = pc.GetRightPaddle().gameObject;
        // The Paddle layer is looked up by name; the paddle starts hidden until the game shows it.
        paddle.layer = LayerMask.NameToLayer("Paddle");
        paddle.SetActive(false);
        pc.GetLeftPaddle().gameObject.SetActive(false);
        // Two thin 30 × 30 walls: the Pod layer 2 behind the player at z -2 and the Level layer at
        // z 14.
        Box("Pod", new Vector3(0, 1.2f, -2), new Vector3(30, 30, 0.5f)).layer = LayerMask.NameToLayer("Pod");
        Box("Level", new Vector3(0, 1.2f, 14), new Vector3(30, 30, 0.5f)).layer = LayerMask.NameToLayer("Level");

        MiniGameManager game = new GameObject("MiniGame").AddComponent<MiniGameManager>();
        game.Paddle = paddle;
        // The pointer is a sibling of the paddle under the controller, so it is found through the
        // paddle's parent.
        game.LaserPointer = paddle.transform.parent.Find("Pointer").gameObject;
        GameObject board = new GameObject("ScoreBoard");
        game.ScoreTM = Rig.Child(board, "Score", Vector3.zero).AddComponent<TextMesh>();
        // The score text reference is taken before the board is hidden.
        board.SetActive(false);

        Transform target = new GameObject("Target").transform;
        target.position = new Vector3(0, 1.2f, 0);
        GameObject ball = Host.Prefab("MiniGameBall", go =>
        {
            go.tag = "Ball";
            // A fifth-size ball without gravity, with a collider, BallVelocity and ExplodeBall.
            go.transform.localScale = Vector3.one * 0.2f;
            go.AddComponent<SphereCollider>();
            go.AddComponent<Rigidbody>().useGravity = false;
            go.AddComponent<BallVelocity>();
            go.AddComponent<ExplodeBall>();
        });
        game.Shooters = new BallShooter_MiniGame[4];
        for (int i = 0; i < 4; i++)
        {
            GameObject cannon = new GameObject("Cannon" + (i + 1));
            // Four hidden cannons at x -3, -1, 1, 3, 10 ahead, all aimed at the shared target (0,
            // 1.2, 0).
            cannon.transform.position = new Vector3(-3 + 2 * i, 1.2f, 10);
            cannon.AddComponent<Animation>();
            game.Shooters[i] = cannon.AddComponent<BallShooter_MiniGame>();
            Host.Set(game.Shooters[i], "m_Ball", ball);
            Host.Set(game.Shooters[i], "m_Target", target);
            Host.Set(game.Shooters[i], "m_CannonRotate", Rig.Child(cannon, "Barrel", Vector3.zero).transform);
            cannon.SetActive(false);
        }

        // The start button floats at (0, 3, 3); any click calls StartMiniGame.
        VRButton button = Box("MiniGameButton", new Vector3(0, 3, 3), new Vector3(1, 0.5f, 0.2f)).AddComponent<VRButton>();
        button.UnityTriggerClicked.AddListener(sender => game.StartMiniGame());
        game.MiniGameButton = button.gameObject;
        // Counts live BallVelocity objects each frame, and prints only when the count changes.
        Watch(game.gameObject, () => "balls in play: " + UnityEngine.Object.FindObjectsOfType<BallVelocity>().Length);
    }

    // Two waves of one-shot shooters taken in turn, and a shooter that fires on a loop.
    static void BallShot()
    {
        // Both waves share one ball prefab; the loop shooter gets its own below.
        GameObject ball = ShotBall("PracticeBall", false);
        BallShotWaveManager manager = new GameObject("BallShotWaves").AddComponent<BallShotWaveManager>();
        BallShotWave[] waves = new BallShotWave[2];
        for (int w = 0; w < 2; w++)
        {
            GameObject wave = Rig.Child(manager.gameObject, "Wave" + (w + 1), Vector3.zero);
            // Wave w has w + 1 shooters: wave 1 has one, wave 2 has two, at x 0 and 1.
            BallShot_Arcade[] shooters = new BallShot_Arcade[w + 1];
            for (int s = 0; s <= w; s++)
            {
                shooters[s] = Rig.Child(wave, "Shooter" + (w + 1) + "." + (s + 1), new Vector3(s, 1, 10)).AddComponent<BallShot_Arcade>();
                shooters[s].ball = ball;
                // Shooter s waits 0.5 + s seconds, so wave 2 fires at 0.5 and 1.5.
                shooters[s].ballSpawnTime = 0.5f + s;
            }
            waves[w] = wave.AddComponent<BallShotWave>();
            Host.Set(waves[w], "m_BallShooters", shooters);
            // Each wave starts hidden. The manager gets a 1 s start delay and 1 s between waves.
            wave.SetActive(false);
        }
        Host.Set(manager, "m_DelayStart", 1f);
        Host.Set(manager, "m_DelayBetweenWaves", 1f);
        Host.Set(manager, "m_BallShotWaves", waves);
        BallShot_Loop loop = new GameObject("LoopShooter").AddComponent<BallShot_Loop>();
        loop.ball = ShotBall("LoopBall", false);
        loop.ballSpawnTime = 2;
        // Lists only the active waves, with their MaxShotTime.
        Watch(manager.gameObject, () => "ball-shot: " + string.Join(", ", waves.Where(w => w.gameObject.activeSelf).Select(w => w.name + " (" + w.MaxShotTime + " s)")));
    }

    // The solo prototype: the test ball served toward the far goal (goal 1), a shooter that fires
    // both ways, and the desktop spectator.
    static void Solo()
    {
        for (int i = 0; i < 2; i++)
        {
            // Goal 0 at z -3 behind the player, goal 1 at z 20; both are 10 × 10 × 1 triggers.
            GameObject goal = Box("Goal" + i, new Vector3(0, 1, i == 0 ? -3 : 20), new Vector3(10, 10, 1));
            goal.GetComponent<BoxCollider>().isTrigger = true;
            goal.AddComponent<Goal>().m_GoalNum = i;
        }

        GameObject board = new GameObject("Scoreboard");
        Scoreboard scoreboard = board.AddComponent<Scoreboard>();
        Host.Set(scoreboard, "m_Score01", Rig.Child(board, "Score01", Vector3.zero).AddComponent<Text>());
        Host.Set(scoreboard, "m_Score02", Rig.Child(board, "Score02", Vector3.zero).AddComponent<Text>());
        // The goal jingle is not played on awake. The clip comes from Resources and is null if the
        // path holds none.
        AudioSource jingle = board.AddComponent<AudioSource>();
        jingle.playOnAwake = false;
        jingle.clip = Resources.Load<AudioClip>("Audio/Sfx/FenneTec/Goal V2");
        board.AddComponent<Animation>();
        // The board is hidden; the manager gets its object, not the Scoreboard component.
        board.SetActive(false);

        SinglePlayerGameManager game = new GameObject("SinglePlayerGameManager").AddComponent<SinglePlayerGameManager>();
        game.scoreboard = board;
        // Built with limited = true: no gravity plus BallSpeedRestrictions, placed at (0, 1, 1).
        game.ballTest = ShotBall("TestBall", true);
        game.ballTest.transform.position = new Vector3(0, 1, 1);
        game.ballForce = 1000;

        BallShooter_Single shooter = new GameObject("BallShooter").AddComponent<BallShooter_Single>();
        shooter.transform.position = new Vector3(0, 1, 10);
        shooter.ball = ShotBall("ShooterBall", true);
        // Fires every 3 s at force 1000, alternating direction because alternateShots is set.
        shooter.ballSpawnTime = 3;
        shooter.ballSpeed = 1000;
        shooter.alternateShots = true;

        Spectator();
    }

    // The desktop spectator: three cameras under the GUI, the chosen avatar's head, the pod bounds.
    static void Spectator()
    {
        // A 4 × 3 × 4 trigger centred 1.5 up, spanning x ±2, y 0 to 3 and z ±2. The top and
        // rotating cameras get it as their bounds.
        BoxCollider pod = Box("Pod", new Vector3(0, 1.5f, 0), new Vector3(4, 3, 4)).GetComponent<BoxCollider>();
        pod.isTrigger = true;
        GameObject gui = new GameObject("SpectatorGUI");
        SpectatorGUI spectator = gui.AddComponent<SpectatorGUI>();
        // Starts empty. The watch below reads "first person" when no listed camera is active.
        spectator.Cameras = new System.Collections.Generic.List<GameObject>();
        gui.AddComponent<FPSDisplay>();
        GameObject third = Rig.Child(gui, "ThirdPersonCamera", new Vector3(0, 2, -1));
        third.AddComponent<Camera>();
        third.AddComponent<CameraRotateFull>();
        GameObject top = Rig.Child(gui, "TopViewCamera", new Vector3(0, 15, 5));
        top.AddComponent<Camera>();
        top.AddComponent<PodBounds>().Bounds = pod;
        GameObject rotating = Rig.Child(gui, "RotatingCamera", new Vector3(0, 2, 1));
        rotating.AddComponent<Camera>();
        rotating.AddComponent<PodBounds>().Bounds = pod;
        rotating.AddComponent<CameraRotate>().LookAtTarget = pod.transform;

        SinglePlayerHeadMesh heads = new GameObject("HeadMesh").AddComponent<SinglePlayerHeadMesh>();
        heads.CharacterHeads = new System.Collections.Generic.List<GameObject>();
        for (int i = 1; i <= 4; i++)
        {
            heads.CharacterHeads.Add(Rig.Child(heads.gameObject, "Head" + i, Vector3.zero));
            // All four heads start hidden; the watch names the first active one, or "hidden".
            heads.CharacterHeads[i - 1].SetActive(false);
        }
        Watch(gui, () =>
        {
            GameObject cam = spectator.Cameras.FirstOrDefault(c => c.activeSelf);
            GameObject head = heads.CharacterHeads.FirstOrDefault(h => h.activeSelf);
            return "spectator: " + (cam == null ? "first person" : cam.name + " (culling mask " + cam.GetComponent<Camera>().cullingMask + ")") +
                   ", head " + (head == null ? "hidden" : head.name);
        });
    }

    // The player's paddle on the arrow keys, the AI's paddle following the ball.
    static void Pong()
    {
        // The ball is a 0.5 cube at (0, 2, 0) with no gravity; paddles stand at x -8 and 8.
        GameObject ball = Box("PongBall", new Vector3(0, 2, 0), Vector3.one * 0.5f);
        Rigidbody body = ball.AddComponent<Rigidbody>();
        body.useGravity = false;
        ball.AddComponent<PongBall>().maxSpeed = 5;
        PongPaddle player = PongPaddleAt("PlayerPaddle", -8, ball.transform);
        PongPaddle ai = PongPaddleAt("AIPaddle", 8, ball.transform);
        ai.isAI = true;
        // Only the AI paddle follows the ball, at 0.02 per step.
        ai.moveSpeed = 0.02f;
        PongController pong = new GameObject("Pong").AddComponent<PongController>();
        Host.Set(pong, "m_Paddle", player);
        // Rounds y to the nearest 0.5: y 1.3 doubles to 2.6, rounds to 3, giving 1.5. Math.Round
        // rounds halves to even, so 1.25 gives 1.0. Adding 0.0 turns -0 into 0, so "-0.0" is never
        // printed.
        Watch(pong.gameObject, () => string.Format("pong: player paddle y {0:0.0}, AI paddle y {1:0.0}",
            Math.Round(pong.Paddle.transform.position.y * 2) / 2 + 0.0, Math.Round(ai.transform.position.y * 2) / 2 + 0.0));
        bool left = false;
        float turnedAt = 0;
        Watch(ball, () =>
        {
            // Flips left when the sign of the x velocity changes and records x there. The text
            // then changes only at turns; a ball at rest counts as heading right.
            if ((body.velocity.x < 0) != left) { left = !left; turnedAt = ball.transform.position.x; }
            return string.Format("pong: ball heading {0} from x {1:0.0}", left ? "left" : "right", turnedAt);
        });
    }

    static PongPaddle PongPaddleAt(string name, float x, Transform ball)
    {
        GameObject paddle = Box(name, new Vector3(x, 0, 0), new Vector3(0.5f, 2, 0.5f));
        paddle.AddComponent<Rigidbody>().useGravity = false;
        PongPaddle pp = paddle.AddComponent<PongPaddle>();
        pp.ball = ball;
        return pp;
    }

    static void DebugBall()
    {
        GameObject ball = new GameObject("Ball");
        ball.transform.position = new Vector3(0, 1.2f, 2);
        BallVelocity bv = ball.AddComponent<BallVelocity>();
        // Starts at 20 along z; the watch prints its speed to one decimal whenever that changes.
        bv.StartVelocity = new Vector3(0, 0, 20);
        Watch(ball, () => string.Format("debug ball speed {0:0.0}", bv.Velocity.magnitude));
    }

    // Four avatars in front of the desktop camera; the settings object carries the pick to scene 1.
    static void PickAvatarScene()
    {
        GameObject cam = new GameObject("Camera");
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        PickAvatar pick = new GameObject("PickAvatar").AddComponent<PickAvatar>();
        string[] names = { "Bit", "Proxy", "Max", "Cyberna" };
        pick.avatars = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            // Four 1.5 cubes at x -3, -1, 1, 3, 10 ahead, in the names' order.
            pick.avatars[i] = Box(names[i], new Vector3(-3 + 2 * i, 0, 10), Vector3.one * 1.5f);
            pick.avatars[i].AddComponent<Highlighted>();
        }
        AvatarSettings settings = new GameObject("AvatarSettings").AddComponent<AvatarSettings>();
        // PickAvatar is given the settings object's transform, not the component.
        pick.settings = settings.transform;
        Watch(pick.gameObject, () => "highlighted: " + string.Join(",", pick.avatars.Where(a => a.GetComponent<Highlighted>().GetHighlighted()).Select(a => a.name)));
        Watch(settings.gameObject, () => "avatar setting: " + settings.avatarName);
    }

    // The solo results panel as the end of a solo match shows it, with the result given to the run.
    static void SoloResults()
    {
        PlayerController pc = Rig.Build();
        // Both paddles are hidden, so only the pointers remain.
        pc.GetLeftPaddle().gameObject.SetActive(false);
        pc.GetRightPaddle().gameObject.SetActive(false);
        GameObject panel = new GameObject("EndMatchMenu");
        // The panel stays inactive until its rows, buttons and position are set.
        panel.SetActive(false);
        EndMatchMenu menu = panel.AddComponent<EndMatchMenu>();
        menu.Origin = new GameObject("Origin").transform;
        menu.TitleTM = Rig.Child(panel, "Title", Vector3.zero).AddComponent<TextMesh>();
        menu.CurrentTimeTM = Rig.Child(Rig.Child(panel, "CurrentRow", Vector3.zero), "CurrentTime", Vector3.zero).AddComponent<TextMesh>();
        // The best-time row starts one unit down, at local y -1; the watch reports that y.
        menu.BestTimeTM = Rig.Child(Rig.Child(panel, "BestRow", Vector3.down), "BestTime", Vector3.zero).AddComponent<TextMesh>();
        menu.AvatarIcon = Rig.Child(panel, "AvatarIcon", Vector3.zero).AddComponent<MeshRenderer>();
        menu.ScoreRows = new ScoreRow[3];
        for (int i = 0; i < 3; i++)
        {
            GameObject row = Rig.Child(panel, "Row" + (i + 1), Vector3.zero);
            menu.ScoreRows[i] = row.AddComponent<ScoreRow>();
            menu.ScoreRows[i].ScoreTM = Rig.Child(row, "Row" + (i + 1) + "Time", Vector3.zero).AddComponent<TextMesh>();
            menu.ScoreRows[i].RankTM = Rig.Child(row, "Row" + (i + 1) + "Rank", Vector3.zero).AddComponent<TextMesh>();
            menu.ScoreRows[i].AvatarIcon = Rig.Child(row, "Row" + (i + 1) + "Icon", Vector3.zero).AddComponent<MeshRenderer>();
        }
        // Rematch at x -1, main menu at x 1, 1.5 below the panel's centre.
        menu.RematchButton = ResultsButton(panel, "RematchButton", -1, menu.ReplayPressed, menu.ReplayHover);
        menu.MainMenuButton = ResultsButton(panel, "MainMenuButton", 1, menu.MainMenuPressed, menu.MainMenuHover);
        panel.transform.position = new Vector3(0, 1.5f, 3);
        panel.SetActive(true);
        // Added after activation, so Initialize runs from Starter.Start, after EndMatchMenu's
        // Awake and OnEnable ran when the panel was activated.
        panel.AddComponent<Starter>().Run = () => menu.Initialize(ResultAvatar, ResultWon, ResultMs);
        Watch(panel, () => "results: avatar " + Icon(menu.AvatarIcon) + ", rows " + string.Join(", ", menu.ScoreRows.Select(r => Icon(r.AvatarIcon))) + ", shown " + panel.activeSelf +
            ", current-time row " + (menu.CurrentTimeTM.transform.parent.gameObject.activeSelf ? "shown" : "hidden") + ", best-time row y " + menu.BestTimeTM.transform.parent.localPosition.y);
    }

    static string Icon(Renderer r)
    {
        // Returns "-" when the renderer's material has no texture, otherwise the texture's name.
        Texture t = r.material.mainTexture;
        return t == null ? "-" : t.name;
    }

    static GameObject ResultsButton(GameObject panel, string name, float x, Action pressed, Action hover)
    {
        // Built at the origin and parented without keeping its world position, so the next line's
        // local position holds.
        GameObject go = Box(name, Vector3.zero, new Vector3(0.8f, 0.3f, 0.1f));
        go.transform.SetParent(panel.transform, false);
        go.transform.localPosition = new Vector3(x, -1.5f, 0);
        VRButton button = go.AddComponent<VRButton>();
        button.UnityTriggerClicked.AddListener(sender => pressed());
        // Hovering with the pointer calls the hover action, and a click calls pressed.
        button.UnityPointerIn.AddListener(sender => hover());
        return go;
    }

    static GameObject Box(string name, Vector3 position, Vector3 size)
    {
        GameObject go = new GameObject(name);
        go.transform.position = position;
        go.AddComponent<BoxCollider>().size = size;
        return go;
    }

    // A served ball: a body without gravity, the speed limits and a launch sound.
    static GameObject ShotBall(string name, bool limited)
    {
        // Limited balls get no gravity plus speed restrictions; unlimited ones fall under gravity.
        // Both carry the cannon-shot clip, which is null if the resource is absent.
        return Host.Prefab(name, go =>
        {
            go.tag = "Ball";
            go.AddComponent<SphereCollider>().radius = 0.1f;
            go.AddComponent<Rigidbody>().useGravity = !limited;
            if (limited) go.AddComponent<BallSpeedRestrictions>();
            go.AddComponent<AudioSource>().clip = Resources.Load<AudioClip>("Audio/Sfx/DorreZa/CP_SFX_CannonShoot_01");
        });
    }

    static void Watch(GameObject go, Func<string> value)
    {
        // Adds a Watcher that checks the value once per frame.
        go.AddComponent<Watcher>().Value = value;
    }

    // The host's window on a scene: prints a line when the watched value changes.
    public class Watcher : MonoBehaviour
    {
        public Func<string> Value;
        string m_Last;

        void LateUpdate()
        {
            // Runs every frame, after all Updates, so it sees the values they set.
            string v = Value();
            // m_Last starts null, so the first non-null value always prints; after that, only a
            // changed string prints.
            if (v != m_Last) Host.Print(m_Last = v);
        }
    }

    // What ends the solo match before its results screen: hands the result to the panel once.
    public class Starter : MonoBehaviour
    {
        public Action Run;

        /// <summary>
        /// Runs the action once, on this component's first frame.
        /// </summary>
        void Start() { Run(); }
    }
}
