// The input script: one timed action a line, "<seconds> <action> <args>", seconds from the start of
// the run, in order; '#' starts a comment. The run ends after the last line. Actions:
//   press|release <left|right> <trigger|grip|touchpad|menu>     a controller button
//   touch <left|right> <x> <y>                                   the touchpad position
//   key <down|up|tap> <KeyCode>                                  a keyboard key
//   type <text>                                                  the overlay keyboard (then Done)
//   point <left|right> <object | x y z>                          aims the controller at a named object or a spot
//   move <left|right|head> <x> <y> <z>                           places a controller or the head
//   keep <left|right> <ball|off>                                 keeps that hand's paddle on the ball
//   click <label>                                                a desktop GUI button
//   mouse <x> <y> | mouse <down|up>                              the desktop mouse
//   wait                                                         nothing (ends a run later)
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Valve.VR;

public class InputScript
{
    private readonly Queue<string[]> m_Lines = new Queue<string[]>();
    private readonly Dictionary<string, bool> m_Keep = new Dictionary<string, bool>();
    private readonly List<KeyCode> m_Tapped = new List<KeyCode>();
    private float m_End;

    public InputScript(IEnumerable<string> lines)
    {
        foreach (string raw in lines)
        {
            string line = raw.Split('#')[0].Trim();
            if (line.Length == 0) continue;
            string[] words = line.Split(new[] { ' ', '\t' }, 3, StringSplitOptions.RemoveEmptyEntries);
            m_Lines.Enqueue(words);
            m_End = Number(words[0]);
        }
    }

    public bool Done { get { return m_Lines.Count == 0 && Time.time > m_End; } }

    public void Apply(float time)
    {
        // A key tapped is let go on the next frame.
        foreach (KeyCode key in m_Tapped) Host.SetKey(key, false);
        m_Tapped.Clear();
        while (m_Lines.Count > 0 && Number(m_Lines.Peek()[0]) <= time + 0.001f)
        {
            string[] words = m_Lines.Dequeue();
            Host.Print("> " + string.Join(" ", words));
            Do(words[1], words.Length > 2 ? words[2] : "");
        }
        foreach (KeyValuePair<string, bool> keep in m_Keep)
        {
            if (keep.Value) KeepOnBall(Hand(keep.Key));
        }
    }

    private void Do(string action, string rest)
    {
        string[] a = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        switch (action)
        {
            case "press":
            case "release":
                Device(a[0]).SetPress(Button(a[1]), action == "press");
                break;
            case "touch":
                Device(a[0]).SetAxis(EVRButtonId.k_EButton_SteamVR_Touchpad, new Vector2(Number(a[1]), Number(a[2])));
                break;
            case "key":
                KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), a[1]);
                if (a[0] != "up") Host.SetKey(key, true);
                if (a[0] == "tap") m_Tapped.Add(key);
                if (a[0] == "up") Host.SetKey(key, false);
                break;
            case "type":
                SteamVR.instance.overlay.Type(rest + "\n");
                break;
            case "point":
                Hand(a[0]).LookAt(a.Length == 4 ? new Vector3(Number(a[1]), Number(a[2]), Number(a[3])) : Named(rest.Substring(a[0].Length).Trim()).position);
                break;
            case "move":
                Transform t = a[0] == "head" ? Camera.main.transform : Hand(a[0]);
                t.position = new Vector3(Number(a[1]), Number(a[2]), Number(a[3]));
                break;
            case "keep":
                m_Keep[a[0]] = a[1] == "ball";
                break;
            case "click":
                Host.ClickGui(rest);
                break;
            case "mouse":
                if (a[0] == "down" || a[0] == "up") Host.SetMouseButton(0, a[0] == "down");
                else Host.MousePosition = new Vector3(Number(a[0]), Number(a[1]), 0);
                break;
            case "wait":
                break;
            default:
                throw new ArgumentException("unknown action: " + action);
        }
    }

    // The hand stays at its depth and moves to where the nearest ball coming toward the player will
    // cross it, so the ball runs into the paddle; a ball going away is left alone.
    private static void KeepOnBall(Transform hand)
    {
        BallVelocity nearest = null;
        foreach (BallVelocity ball in UnityEngine.Object.FindObjectsOfType<BallVelocity>())
        {
            if (nearest == null || Vector3.Distance(ball.transform.position, hand.position) < Vector3.Distance(nearest.transform.position, hand.position))
                nearest = ball;
        }
        if (nearest == null || nearest.Velocity.z >= 0) return;
        Vector3 at = nearest.transform.position;
        float t = Mathf.Max(0, (hand.position.z - at.z) / nearest.Velocity.z);
        hand.position = new Vector3(at.x + nearest.Velocity.x * t, at.y + nearest.Velocity.y * t, hand.position.z);
    }

    private static SteamVR_Controller.Device Device(string hand)
    {
        return SteamVR_Controller.Input(hand == "left" ? 1 : 2);
    }

    public static Transform Hand(string hand)
    {
        SteamVR_TrackedObject.EIndex index = hand == "left" ? SteamVR_TrackedObject.EIndex.Device1 : SteamVR_TrackedObject.EIndex.Device2;
        foreach (SteamVR_TrackedObject tracked in UnityEngine.Object.FindObjectsOfType<SteamVR_TrackedObject>())
        {
            if (tracked.index == index) return tracked.transform;
        }
        throw new ArgumentException("no " + hand + " controller in this scene");
    }

    private static Transform Named(string name)
    {
        foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
        {
            if (t.name == name) return t;
        }
        throw new ArgumentException("no object named " + name);
    }

    private static EVRButtonId Button(string name)
    {
        switch (name)
        {
            case "trigger": return EVRButtonId.k_EButton_SteamVR_Trigger;
            case "grip": return EVRButtonId.k_EButton_Grip;
            case "touchpad": return EVRButtonId.k_EButton_SteamVR_Touchpad;
            case "menu": return EVRButtonId.k_EButton_ApplicationMenu;
        }
        throw new ArgumentException("unknown button: " + name);
    }

    private static float Number(string s)
    {
        return float.Parse(s, CultureInfo.InvariantCulture);
    }
}
