// The host side of the Unity stand-in (not a Unity type): builds scenes and prefabs, runs frames of
// 0.02 s, feeds input and records what is printed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        static readonly List<string> s_GuiClicks = new List<string>();

        internal static event Action Resetting;
        internal static event Action BeforeFrame;
        public static bool QuitRequested { get; internal set; }
        public static List<string> Output { get; } = new List<string>();
        public static Vector3 MousePosition { get; set; }
        // Networked frames keep to real time while a socket is open (two processes); tests may turn it off.
        public static bool NetworkRealTime { get; set; } = true;

        // A fresh world: every object dropped without messages, time 0, no scenes, prefabs, input or output.
        public static void Reset()
        {
            foreach (GameObject prefab in Resources.s_Prefabs.Values) prefab.m_Destroyed = true;
            Engine.Reset();
            Coroutines.Reset();
            Physics.Reset();
            SceneManager.Reset();
            Resources.Reset();
            PlayerPrefs.Reset();
            Input.Reset();
            Random.s_Random = new System.Random(0);
            s_GuiClicks.Clear();
            MousePosition = Vector3.zero;
            QuitRequested = false;
            Output.Clear();
            Resetting?.Invoke();
        }

        public static void RegisterScene(string name, int buildIndex, Action builder)
        {
            SceneManager.s_Scenes.Add(new Scene { name = name, buildIndex = buildIndex, m_Builder = builder });
        }

        public static void RegisterPrefab(string resourcesPath, GameObject prefab)
        {
            Resources.s_Prefabs[Resources.Normal(resourcesPath)] = prefab;
        }

        // An asset GameObject, as a prefab: not in the scene, never updated, no Awake.
        public static GameObject Prefab(string name, Action<GameObject> build)
        {
            Engine.s_MakingAsset++;
            Engine.s_Defer++;
            try
            {
                GameObject go = new GameObject(name);
                build(go);
                return go;
            }
            finally
            {
                Engine.s_MakingAsset--;
                Engine.s_Defer--;
            }
        }

        // Objects created inside get Awake/OnEnable when the builder ends, as after a scene load.
        public static void Build(Action builder)
        {
            Engine.s_Defer++;
            try { builder(); }
            finally { Engine.s_Defer--; }
            if (Engine.s_Defer == 0) Engine.WakeAll();
        }

        // Sets an inspector field (any access level, searched up the base types), or else a property.
        public static void Set(object target, string fieldName, object value)
        {
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(fieldName, all);
                if (f != null) { f.SetValue(target, Convert(value, f.FieldType)); return; }
                PropertyInfo p = t.GetProperty(fieldName, all);
                if (p != null && p.CanWrite) { p.SetValue(target, Convert(value, p.PropertyType)); return; }
            }
            throw new MissingFieldException(target.GetType().Name, fieldName);
        }

        static object Convert(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value)) return value;
            if (value is IEnumerable items && (type.IsArray || typeof(IList).IsAssignableFrom(type)))
            {
                Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
                foreach (object item in items) list.Add(Convert(item, element));
                if (!type.IsArray) return list;
                Array array = Array.CreateInstance(element, list.Count);
                list.CopyTo(array, 0);
                return array;
            }
            if (type.IsEnum) return value is string s ? Enum.Parse(type, s) : Enum.ToObject(type, value);
            return System.Convert.ChangeType(value, type);
        }

        public static void Frame()
        {
            Engine.s_Frame++;
            BeforeFrame?.Invoke();
            Input.NextFrame();
            Engine.Broadcast("Start");
            Engine.Broadcast("FixedUpdate");
            Physics.Step();
            Engine.Broadcast("Update");
            Coroutines.Resume();
            Engine.Broadcast("LateUpdate");
            Engine.Broadcast("OnGUI");
            s_GuiClicks.Clear();
            Coroutines.EndOfFrame();
            Engine.DestroyDue();
            SceneManager.LoadPending();
        }

        // Stops early once Application.Quit was called.
        public static void Frames(int n)
        {
            for (int i = 0; i < n && !QuitRequested; i++) Frame();
        }

        public static void Seconds(float s) { Frames((int)Math.Round(s / Time.Step)); }

        public static void Print(string line)
        {
            Console.WriteLine(line);
            Output.Add(line);
        }

        public static void SetKey(KeyCode key, bool down)
        {
            if (down) Input.s_Keys.Add(key); else Input.s_Keys.Remove(key);
        }

        public static void SetMouseButton(int button, bool down)
        {
            if (down) Input.s_Buttons.Add(button); else Input.s_Buttons.Remove(button);
        }

        // A GUI.Button with this text drawn in this frame's OnGUI answers true once; a click that no
        // button drawn then takes is dropped, as in Unity.
        public static void ClickGui(string label) { s_GuiClicks.Add(label); }

        // For the GUI stand-in.
        internal static bool TakeGuiClick(string label) { return s_GuiClicks.Remove(label); }
    }
}
