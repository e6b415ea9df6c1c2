// The player's VR rig as the game's scenes hold it: the head camera, the avatar body and two
// tracked controllers, each with its paddle hand (default paddles and power-ups) and laser pointer.
using UnityEngine;

public static class Rig
{
    public static PlayerController Build()
    {
        GameObject root = new GameObject("[CameraRig]");
        GameObject head = Child(root, "Camera (head)", new Vector3(0, 1.6f, 0));
        head.tag = "MainCamera";
        PlayerController pc = root.AddComponent<PlayerController>();
        pc.Camera = head.AddComponent<Camera>();
        pc.Character = Child(root, "Character", Vector3.zero).AddComponent<Character>();
        Host.Set(pc.Character, "m_Head", head.transform);

        HandController left = Hand(root, "Left", SteamVR_TrackedObject.EIndex.Device1, new Vector3(-0.3f, 1.2f, 0.3f));
        HandController right = Hand(root, "Right", SteamVR_TrackedObject.EIndex.Device2, new Vector3(0.3f, 1.2f, 0.3f));
        Host.Set(pc, "m_LeftPaddle", left);
        Host.Set(pc, "m_RightPaddle", right);

        MenuManager menu = root.AddComponent<MenuManager>();
        Host.Set(menu, "m_LaserPointers", new[] { Pointer(left), Pointer(right) });
        Host.Set(menu, "m_Paddles", new[] { left.gameObject, right.gameObject });
        return pc;
    }

    // The touchpad's radial power-up menu on each controller (arcade and endless scenes): its slots in
    // PowerUpTypes order around the pad, BigPaddle at the right (1, 0), then counter-clockwise.
    public static void AddTouchPadMenus(PlayerController pc)
    {
        foreach (HandController hand in new[] { pc.GetLeftPaddle(), pc.GetRightPaddle() })
        {
            GameObject go = Child(hand.transform.parent.gameObject, "TouchPadMenu", Vector3.zero);
            TouchPadMenu menu = go.AddComponent<TouchPadMenu>();
            menu.HandController = hand;
            menu.UIButtons = Child(go, "UIButtons", Vector3.zero);
            menu.ActiveMat = new Material();
            menu.DefaultMat = new Material();
            menu.PowerUpSlots = new System.Collections.Generic.List<GameObject>();
            for (PowerUpTypes type = PowerUpTypes.BigPaddle; type < PowerUpTypes.NONE; type++)
            {
                GameObject slot = Child(menu.UIButtons, type.ToString(), Vector3.zero);
                slot.AddComponent<MeshRenderer>();
                menu.PowerUpSlots.Add(slot);
            }
        }
    }

    public static GameObject Child(GameObject parent, string name, Vector3 localPosition)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = localPosition;
        return go;
    }

    // A child that starts hidden, for panels and models a script shows later.
    public static GameObject Hidden(GameObject parent, string name)
    {
        GameObject go = Child(parent, name, Vector3.zero);
        go.SetActive(false);
        return go;
    }

    private static GameObject Pointer(HandController hand)
    {
        return hand.transform.parent.Find("Pointer").gameObject;
    }

    // The hand is turned so that its up, the paddles' normal, faces forward (+z); it carries the
    // kinematic body, so a ball's collisions (Collision.gameObject is the body's object: PaddleVelocity,
    // the Paddle tag) and an energy orb's trigger reach it and its HandController. The guns face +z.
    private static HandController Hand(GameObject root, string side, SteamVR_TrackedObject.EIndex index, Vector3 position)
    {
        GameObject controller = Child(root, "Controller (" + side.ToLower() + ")", position);
        controller.AddComponent<SteamVR_TrackedObject>().index = index;
        Child(controller, "Pointer", Vector3.zero).AddComponent<LaserPointer>();

        GameObject handGO = Child(controller, side + "Paddle", Vector3.zero);
        handGO.transform.localRotation = Quaternion.Euler(90, 0, 0);
        handGO.tag = Tag.Paddle;
        handGO.AddComponent<Rigidbody>().isKinematic = true;
        handGO.AddComponent<PaddleVelocity>();
        handGO.AddComponent<Animation>();
        handGO.AddComponent<AudioSource>();
        HandController hand = handGO.AddComponent<HandController>();
        hand.DefaultPaddles = new System.Collections.Generic.List<GameObject>();
        for (int i = 1; i <= 4; i++)
        {
            GameObject paddle = Paddle(handGO, "Paddle0" + i, new Vector3(0.3f, 0.04f, 0.3f));
            paddle.SetActive(false);
            hand.DefaultPaddles.Add(paddle);
        }

        hand.BigPaddleObject = PowerUp<BigPaddle>(Paddle(handGO, "BigPaddle", new Vector3(0.3f, 0.04f, 0.3f)));
        hand.GravityGunObject = PowerUp<GravityGun>(Gun(handGO, "GravityGun", 0.3f));
        LaserGun laserGun = PowerUp<LaserGun>(Gun(handGO, "LaserGun", 0));
        laserGun.m_LaserPrototype = Shot<Laser>(laserGun.gameObject, "Laser");
        hand.LaserGunObject = laserGun;
        RocketLauncher launcher = PowerUp<RocketLauncher>(Gun(handGO, "RocketLauncher", 0));
        launcher.m_RocketPrototype = Shot<Rocket>(launcher.gameObject, "Rocket");
        launcher.ShootFX = Child(launcher.gameObject, "ShootFX", Vector3.zero);
        launcher.ShootFX.SetActive(false);
        hand.RocketLauncherObject = launcher;
        return hand;
    }

    private static GameObject Paddle(GameObject hand, string name, Vector3 size)
    {
        GameObject paddle = Child(hand, name, Vector3.zero);
        paddle.tag = Tag.Paddle;
        paddle.AddComponent<BoxCollider>().size = size;
        paddle.AddComponent<PaddleVelocity>();
        return paddle;
    }

    private static GameObject Gun(GameObject hand, string name, float ahead)
    {
        GameObject gun = Child(hand, name, new Vector3(0, ahead, 0));
        gun.transform.localRotation = Quaternion.Euler(-90, 0, 0);
        return gun;
    }

    private static T PowerUp<T>(GameObject go) where T : PaddlePowerUp
    {
        go.SetActive(false);
        return go.AddComponent<T>();
    }

    // A hidden prototype that the power-up copies for each shot; it flies along its forward.
    private static GameObject Shot<T>(GameObject gun, string name) where T : Component
    {
        GameObject shot = Child(gun, name, Vector3.zero);
        shot.AddComponent<BoxCollider>().size = new Vector3(0.05f, 0.05f, 0.2f);
        shot.AddComponent<Rigidbody>().useGravity = false;
        shot.AddComponent<T>();
        shot.SetActive(false);
        return shot;
    }
}
