// The tutorial, played in the training scene (Arcade) on level 3: what that scene holds for it, the
// tutorial touchpad menus on the controllers (off until PowerUpTutorial turns them on) and the robot
// instructor; and the level's waves that ArcadeMode loads: GameMode/TrainingWaves/Level03/Wave01 (the
// gravity-gun tutorial), Wave02 (the power-up tutorial, its UI and game-over zone intro), and the
// TutorialBlocks refill.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class TutorialScenes
{
    /// <summary>
    /// Blocks, the ball spawn and tutorial block rows are placed on the arcade line height and
    /// offset in Z from the player position, so they move with those two constants.
    /// </summary>
    const float Y = ArcadeScenes.LineY;
    const float Z = ArcadeScenes.PlayerZ;

    public static void Register()
    {
        // Built once and never registered under a path; the gravity-gun wave reaches it only
        // through its BallPrefab field, so each wave spawn uses this one prefab.
        GameObject ball = Host.Prefab("TutorialBall", go =>
        {
            go.tag = Tag.Ball;
            go.AddComponent<SphereCollider>().radius = 0.25f;
            go.AddComponent<Rigidbody>().useGravity = false;
            go.AddComponent<BallVelocity>().MinVelocityOverride = true;
            go.AddComponent<Ball>();
            go.AddComponent<TutorialBall>();
        });
        Host.RegisterPrefab("GameMode/TrainingWaves/Level03/Wave01", Host.Prefab("GravityGunWave", go =>
        {
            GravityGunTutorial wave = go.AddComponent<GravityGunTutorial>();
            wave.waveID = 31;
            wave.Blocks = new List<GameObject>();
            // The block sits at Z + 16 and the ball spawn at Z + 12, so a spawned ball starts
            // between the player and the block.
            Block(go, new Vector3(0, Y, Z + 16));
            // The four prompts start hidden and are handed over in step order: pull, pulled,
            // release, shot.
            wave.Text1 = Prompt(go, "PullText");
            wave.Text2 = Prompt(go, "PulledText");
            wave.Text3 = Prompt(go, "ReleaseText");
            wave.Text4 = Prompt(go, "ShotText");
            wave.BallPrefab = ball;
            wave.BallSpawnPOS = Rig.Child(go, "BallSpawn", new Vector3(0, Y, Z + 12)).transform;
            // The label has both a Text and PrintBallSpeed on one object at the wave's origin.
            GameObject label = Rig.Child(go, "BallSpeed", Vector3.zero);
            label.AddComponent<Text>();
            label.AddComponent<PrintBallSpeed>();
        }));
        Host.RegisterPrefab("GameMode/TrainingWaves/Level03/Wave02", Host.Prefab("PowerUpWave", go =>
        {
            ArcadeWave wave = go.AddComponent<ArcadeWave>();
            wave.waveID = 32;
            wave.Blocks = new List<GameObject>();
            // Two blocks one unit apart in Z, each with its own MoveTutorialBlocks at the same
            // speed, so they keep their spacing.
            Block(go, new Vector3(0, Y, Z + 20)).AddComponent<MoveTutorialBlocks>().MoveSpeed = 0.1f;
            Block(go, new Vector3(0, Y, Z + 21)).AddComponent<MoveTutorialBlocks>().MoveSpeed = 0.1f;
            go.AddComponent<PowerUpTutorial>();
            go.AddComponent<TutorialGameOverZone>();
            TutorialUI(go);
        }));
        Host.RegisterPrefab("GameMode/TrainingWaves/TutorialBlocks", Host.Prefab("TutorialBlocks", go =>
        {
            go.AddComponent<MoveTutorialBlocks>().MoveSpeed = 0.1f;
            // i runs 0 to 2, giving x of -1, 0 and 1 in one row at Z + 21; the single
            // MoveTutorialBlocks sits on the parent rather than on each block.
            for (int i = 0; i < 3; i++) Block(go, new Vector3(i - 1, Y, Z + 21));
        }));
    }

    // What the training scene's builder adds for the tutorial to the controllers and the room.
    public static void Build(PlayerController pc)
    {
        foreach (HandController hand in new[] { pc.GetLeftPaddle(), pc.GetRightPaddle() })
        {
            // Each menu is parented to the hand's parent, not the hand itself.
            GameObject go = Rig.Child(hand.transform.parent.gameObject, "TutorialTouchPadMenu", Vector3.zero);
            TutorialTouchPadMenu menu = go.AddComponent<TutorialTouchPadMenu>();
            menu.enabled = false;
            menu.HandController = hand;
            menu.UIButtons = Rig.Child(go, "UIButtons", Vector3.zero);
            menu.ActiveMat = new Material();
            menu.DefaultMat = new Material();
            // The slot count follows PowerUpTypes order from BigPaddle up to and including
            // LaserGun, so reordering that enum changes the slots.
            menu.PowerUpSlots = Icons(menu.UIButtons, PowerUpTypes.LaserGun);
            // The hand's name goes into the object name so the two InfoText children can be told
            // apart.
            menu.InfoText = Rig.Child(go, "InfoText (" + hand.name + ")", Vector3.zero).AddComponent<TextMesh>();
        }

        GameObject robot = new GameObject("Robot");
        robot.AddComponent<AudioSource>();
        RobotInstructor instructor = robot.AddComponent<RobotInstructor>();
        // Only the right paddle's parent is given to the instructor.
        instructor.Controller = pc.GetRightPaddle().transform.parent.gameObject;
        instructor.Instructions = new List<AudioClip>();
        // The clips carry only a name, and they are added to Instructions in this order.
        foreach (string step in new[] { "Robot_Welcome", "Robot_MovePaddles", "Robot_PowerUps" })
            instructor.Instructions.Add(new AudioClip { name = step });
        new GameObject("TutorialReadout").AddComponent<TutorialReadout>();
    }

    // PowerUpTutorialUI with its texts, arrows, icons and the two controller models.
    private static void TutorialUI(GameObject wave)
    {
        PowerUpTutorialUI ui = wave.AddComponent<PowerUpTutorialUI>();
        ui.ActiveHologramMat = new Material();
        ui.DefaultHologramMat = new Material();
        ui.InstructionText = Rig.Child(wave, "InstructionText", Vector3.zero);
        ui.InstructionTextMesh = ui.InstructionText.AddComponent<TextMesh>();
        // The TextMesh is added before the object is hidden, so the component exists while the
        // text stays off until shown.
        ui.InstructionText.SetActive(false);
        ui.NextIconText = Rig.Child(wave, "NextIconText", Vector3.zero);
        ui.NextIconText.AddComponent<TextMesh>();
        ui.NextIconText.SetActive(false);
        ui.RadialMenuBox = Rig.Hidden(wave, "RadialMenuBox");
        ui.RenderModel = Rig.Hidden(wave, "RenderModel");
        // NONE as the upper bound means the icon count depends on where NONE sits in PowerUpTypes.
        ui.MenuIcons = Icons(ui.RadialMenuBox, PowerUpTypes.NONE);
        // Index 0 is the left model menu and index 1 the right.
        ui.ControllerModelMenus = new List<GameObject> { Rig.Hidden(wave, "LeftModelMenu"), Rig.Hidden(wave, "RightModelMenu") };
        ui.LeftRenderModel = Model(wave, "LeftModel");
        ui.RightRenderModel = Model(wave, "RightModel");
        ui.EnergyArrows = Rig.Hidden(wave, "EnergyArrows");
        ui.GameOverArrows = Rig.Hidden(wave, "GameOverArrows");
        ui.GameOverZoneLaser = Rig.Hidden(wave, "GameOverZoneLaser");
        ui.GameOverZoneHoneyComb = Rig.Hidden(wave, "GameOverZoneHoneyComb");
    }

    /// <summary>
    /// Builds one controller model whose button renderers are visible children and whose glow and
    /// arrow children start hidden.
    /// </summary>
    private static TutorialRenderModel Model(GameObject wave, string name)
    {
        TutorialRenderModel model = Rig.Child(wave, name, Vector3.zero).AddComponent<TutorialRenderModel>();
        model.DefualtMat = new Material();
        model.ActiveButtonMat = new Material();
        model.TouchPad = Rig.Child(model.gameObject, "TouchPad", Vector3.zero).AddComponent<MeshRenderer>();
        model.Gripleft = Rig.Child(model.gameObject, "GripLeft", Vector3.zero).AddComponent<MeshRenderer>();
        model.GripRight = Rig.Child(model.gameObject, "GripRight", Vector3.zero).AddComponent<MeshRenderer>();
        model.Trigger = Rig.Child(model.gameObject, "Trigger", Vector3.zero).AddComponent<MeshRenderer>();
        model.PauseButton = Rig.Child(model.gameObject, "PauseButton", Vector3.zero).AddComponent<MeshRenderer>();
        model.TouchPadGlow = Rig.Hidden(model.gameObject, "TouchPadGlow");
        model.GripGlow = Rig.Hidden(model.gameObject, "GripGlow");
        model.TriggerGlow = Rig.Hidden(model.gameObject, "TriggerGlow");
        model.PauseMenuArrow = Rig.Hidden(model.gameObject, "PauseMenuArrow");
        return model;
    }

    // One icon per power-up, in PowerUpTypes order, up to the last one given.
    private static List<GameObject> Icons(GameObject parent, PowerUpTypes last)
    {
        List<GameObject> icons = new List<GameObject>();
        // The loop steps the enum's underlying value, so it assumes the values from BigPaddle to
        // last are contiguous; if last comes before BigPaddle the list is empty.
        for (PowerUpTypes type = PowerUpTypes.BigPaddle; type <= last; type++)
        {
            GameObject icon = Rig.Child(parent, type.ToString(), Vector3.zero);
            icon.AddComponent<MeshRenderer>();
            icons.Add(icon);
        }
        return icons;
    }

    private static Animation Prompt(GameObject wave, string name)
    {
        return Rig.Hidden(wave, name).AddComponent<Animation>();
    }

    private static GameObject Block(GameObject parent, Vector3 position)
    {
        // Every block is named "Block" and only parented here; nothing adds it to a wave's Blocks
        // list.
        GameObject block = Rig.Child(parent, "Block", position);
        block.AddComponent<MeshRenderer>();
        block.AddComponent<BoxCollider>();
        block.AddComponent<Block>();
        return block;
    }
}

// The host's readout of what the tutorial shows without a text: the power-up the pads take next, the
// lit menu icon and how many blocks are in view. One line per change.
public class TutorialReadout : MonoBehaviour
{
    /// <summary>
    /// Holds the last value printed for each key, so Show prints only when a value changes.
    /// </summary>
    private readonly Dictionary<string, string> m_Shown = new Dictionary<string, string>();

    private void LateUpdate()
    {
        // Both lookups run every frame; nothing is printed until a PowerUpTutorial exists and has
        // an active controller.
        PowerUpTutorial tutorial = FindObjectOfType<PowerUpTutorial>();
        if (tutorial == null || tutorial.ActiveController == null) return;
        Show("pads take", tutorial.ActiveController.selectablePowerUp.ToString());
        // PowerUpTutorialUI is added to the same wave object as PowerUpTutorial, so it is expected
        // to be found whenever the tutorial is.
        PowerUpTutorialUI ui = FindObjectOfType<PowerUpTutorialUI>();
        // An icon counts as lit when its shared material is the same object as ActiveHologramMat.
        // Only the first match is reported, and "none" is printed when no icon matches.
        GameObject lit = ui.MenuIcons.Find(i => i.GetComponent<MeshRenderer>().sharedMaterial == ui.ActiveHologramMat);
        Show("icon lit", lit == null ? "none" : lit.name);
        // FindObjectsOfType skips inactive objects, so this counts the Block components that are
        // currently active.
        Show("blocks in view", FindObjectsOfType<Block>().Length.ToString());
    }

    private void Show(string key, string value)
    {
        string old;
        // On the first call for a key, TryGetValue fails and the line prints. For example, "3"
        // followed by "3" prints once, and a later "2" prints again.
        if (m_Shown.TryGetValue(key, out old) && old == value) return;
        m_Shown[key] = value;
        Host.Print("[tutorial] " + key + ": " + value);
    }
}
