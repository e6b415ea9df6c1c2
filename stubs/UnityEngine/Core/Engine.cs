// Stand-in for Unity's object registry and message calls (Awake, OnEnable, Update, OnDestroy...),
// found by reflection at any access level on the most derived type that declares them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        internal static readonly List<Component> s_Components = new List<Component>();
        // Above zero, Awake/OnEnable wait (inside Host.Build, while Instantiate copies); above zero,
        // new GameObjects are prefab assets (inside Host.Prefab).
        internal static int s_Defer, s_MakingAsset, s_Frame;
        static readonly List<KeyValuePair<Object, double>> s_DestroyQueue = new List<KeyValuePair<Object, double>>();
        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> s_Methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();

        internal static void Reset()
        {
            foreach (GameObject go in s_Objects) go.m_Destroyed = true;
            foreach (Component c in s_Components) c.m_Destroyed = true;
            s_Objects.Clear();
            s_Components.Clear();
            s_DestroyQueue.Clear();
            s_Defer = s_MakingAsset = s_Frame = 0;
        }

        internal static IEnumerable<Object> Live(Type type)
        {
            if (type == typeof(GameObject))
            {
                foreach (GameObject go in s_Objects.ToArray())
                    if (go.activeInHierarchy) yield return go;
                yield break;
            }
            foreach (Component c in s_Components.ToArray())
                if (!c.m_Destroyed && type.IsInstanceOfType(c) && c.m_GameObject.activeInHierarchy) yield return c;
        }

        internal static MethodInfo Method(Type type, string name)
        {
            if (!s_Methods.TryGetValue(type, out Dictionary<string, MethodInfo> methods))
                s_Methods[type] = methods = new Dictionary<string, MethodInfo>();
            if (methods.TryGetValue(name, out MethodInfo found)) return found;
            for (Type t = type; found == null && t != null && t != typeof(Component); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length <= 1) { found = m; break; }
            return methods[name] = found;
        }

        // Calls the method if the type has it; an exception is printed and does not stop the caller.
        internal static object Call(Component c, string name, object arg)
        {
            MethodInfo m = Method(c.GetType(), name);
            if (m == null) return null;
            try { return m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            catch (ArgumentException e) { Debug.LogException(e); }
            return null;
        }

        // A message; one written as a coroutine (IEnumerator Start...) is started as one.
        internal static void Send(Component c, string name, object arg = null)
        {
            // Any message that returns an IEnumerator is started as a coroutine here, Awake and
            // Update included; Unity accepts this only for some messages such as Start and the
            // collision messages, and reports an error for one such as Update.
            if (Call(c, name, arg) is IEnumerator e && c is MonoBehaviour mb) Coroutines.Start(mb, e, null);
        }

        internal static bool Runs(Component c)
        {
            return !c.m_Destroyed && c.m_Awoken && (!(c is Behaviour b) || b.m_Enabled) && c.m_GameObject.activeInHierarchy;
        }

        // A frame phase. Start comes once, before a component's first FixedUpdate/Update.
        internal static void Broadcast(string name)
        {
            // Each phase is sent exactly once per frame here, whereas Unity may run FixedUpdate
            // zero or several times in a frame as real time passes, and calls OnGUI several times
            // a frame, once per GUI event such as layout and repaint.
            foreach (Component c in s_Components.ToArray())
            {
                if (name == "Start") { if (c.m_Started || !Runs(c)) continue; c.m_Started = true; }
                else if (!c.m_Started || Method(c.GetType(), name) == null || !Runs(c)) continue;
                Send(c, name);
            }
        }

        internal static void Wake(Component c)
        {
            c.m_Awoken = true;
            Send(c, "Awake");
            if (c is Behaviour b && b.m_Enabled && !c.m_Destroyed && c.m_GameObject.activeInHierarchy) Send(c, "OnEnable");
        }

        internal static void WakeAll()
        {
            foreach (Component c in s_Components.ToArray())
                if (!c.m_Destroyed && !c.m_Awoken && c.m_GameObject.activeInHierarchy) Wake(c);
        }

        // The object has just become active in the hierarchy: Awake for components that have not had
        // it (unless deferred), OnEnable for the others, on it and its active children.
        internal static void Activated(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c.m_Destroyed || !go.activeInHierarchy) continue;
                if (!c.m_Awoken) { if (s_Defer == 0) Wake(c); }
                else if (c is Behaviour b && b.m_Enabled) Send(c, "OnEnable");
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
                if (child.gameObject.m_ActiveSelf) Activated(child.gameObject);
        }

        internal static void Deactivated(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c.m_Awoken && c is Behaviour b && b.m_Enabled && !c.m_Destroyed) Send(c, "OnDisable");
                if (c is MonoBehaviour mb) Coroutines.Stop(mb, r => true);
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
                if (child.gameObject.m_ActiveSelf) Deactivated(child.gameObject);
        }

        internal static void QueueDestroy(Object o, float delay)
        {
            s_DestroyQueue.Add(new KeyValuePair<Object, double>(o, Time.s_Time + delay - 1e-4));
        }

        internal static void DestroyDue()
        {
            for (int i = 0; i < s_DestroyQueue.Count; i++)
            {
                KeyValuePair<Object, double> entry = s_DestroyQueue[i];
                if (entry.Value > Time.s_Time) continue;
                s_DestroyQueue.RemoveAt(i--);
                DestroyNow(entry.Key);
            }
            s_Objects.RemoveAll(go => go.m_Destroyed);
            s_Components.RemoveAll(c => c.m_Destroyed);
        }

        internal static void DestroyNow(Object o)
        {
            if (o.m_Destroyed) return;
            if (o is GameObject go)
            {
                if (go.activeInHierarchy) Deactivated(go);
                List<GameObject> tree = new List<GameObject>();
                Collect(go, tree);
                foreach (GameObject g in tree)
                    foreach (Component c in g.m_Components.ToArray())
                    {
                        if (c is MonoBehaviour mb) Coroutines.Stop(mb, r => true);
                        if (c.m_Awoken && !c.m_Destroyed) Send(c, "OnDestroy");
                    }
                foreach (GameObject g in tree)
                {
                    g.m_Destroyed = true;
                    foreach (Component c in g.m_Components) c.m_Destroyed = true;
                }
                Transform parent = go.transform.m_Parent;
                if (parent != null) parent.m_Children.Remove(go.transform);
            }
            else if (o is Component c)
            {
                if (c is Transform) { Debug.LogError("Destroying the transform component is not permitted."); return; }
                if (c.m_Awoken && c is Behaviour b && b.m_Enabled && c.m_GameObject.activeInHierarchy) Send(c, "OnDisable");
                if (c is MonoBehaviour mb) Coroutines.Stop(mb, r => true);
                if (c.m_Awoken) Send(c, "OnDestroy");
                c.m_Destroyed = true;
                c.m_GameObject.m_Components.Remove(c);
            }
            else o.m_Destroyed = true;
        }

        static void Collect(GameObject go, List<GameObject> tree)
        {
            tree.Add(go);
            foreach (Transform child in go.transform.m_Children) Collect(child.gameObject, tree);
        }
    }
}
