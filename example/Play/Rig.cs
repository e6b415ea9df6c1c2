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

    public static GameObject Child(GameObject parent, string name, Vector3 localPosition)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = localPosition;
        return go;
    }

    private static GameObject Pointer(HandController hand)
    {
        return hand.transform.parent.Find("Pointer").gameObject;
    }

    // The hand's paddles face forward (their normal, local up, along +z) from a kinematic body, so
    // a ball's collisions and an energy orb's trigger reach the HandController.
    private static HandController Hand(GameObject root, string side, SteamVR_TrackedObject.EIndex index, Vector3 position)
    {
        GameObject controller = Child(root, "Controller (" + side.ToLower() + ")", position);
        controller.AddComponent<SteamVR_TrackedObject>().index = index;
        Child(controller, "Pointer", Vector3.zero).AddComponent<LaserPointer>();

        GameObject handGO = Child(controller, side + "Paddle", Vector3.zero);
        handGO.AddComponent<Rigidbody>().isKinematic = true;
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
        hand.GravityGunObject = PowerUp<GravityGun>(Child(handGO, "GravityGun", new Vector3(0, 0, 0.3f)));
        LaserGun laserGun = PowerUp<LaserGun>(Child(handGO, "LaserGun", Vector3.zero));
        laserGun.m_LaserPrototype = Shot<Laser>(laserGun.gameObject, "Laser");
        hand.LaserGunObject = laserGun;
        RocketLauncher launcher = PowerUp<RocketLauncher>(Child(handGO, "RocketLauncher", Vector3.zero));
        launcher.m_RocketPrototype = Shot<Rocket>(launcher.gameObject, "Rocket");
        hand.RocketLauncherObject = launcher;
        return hand;
    }

    private static GameObject Paddle(GameObject hand, string name, Vector3 size)
    {
        GameObject paddle = Child(hand, name, Vector3.zero);
        paddle.tag = Tag.Paddle;
        paddle.transform.localRotation = Quaternion.Euler(90, 0, 0);
        paddle.AddComponent<BoxCollider>().size = size;
        paddle.AddComponent<PaddleVelocity>();
        return paddle;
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
