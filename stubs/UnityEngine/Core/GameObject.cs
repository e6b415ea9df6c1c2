// Stand-in for Unity's GameObject: name, tag, layer, active state with OnEnable/OnDisable, components
// and the tag/name lookups.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum PrimitiveType { Sphere }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        internal readonly bool m_Asset = Engine.s_MakingAsset > 0;
        internal bool m_KeepOnLoad;
        Transform m_Transform;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            m_Name = name;
            if (!m_Asset) Engine.s_Objects.Add(this);
            m_Transform = (Transform)Attach(new Transform());
        }

        /// <summary>
        /// Any string is taken as a tag here; Unity throws when a tag is set that is not defined in
        /// the project's tag list.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public Transform transform { get { return m_Transform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return m_ActiveSelf; } }
        public bool activeInHierarchy { get { return !m_Asset && !m_Destroyed && ActiveChain; } }

        // Active here and in every parent, whether in the scene or in a prefab.
        internal bool ActiveChain
        {
            get
            {
                for (Transform t = m_Transform; t != null; t = t.parent)
                    if (!t.gameObject.m_ActiveSelf) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (value == m_ActiveSelf) return;
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            if (was && !activeInHierarchy) Engine.Deactivated(this);
            else if (!was && activeInHierarchy) Engine.Activated(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type need in new[] { r.m_Type0, r.m_Type1 })
                    if (need != null && !need.IsAbstract && GetComponent(need) == null) AddComponent(need);
            if (typeof(Transform).IsAssignableFrom(type)) return ReplaceTransform(type);
            Component c = Attach(Create(type));
            if (activeInHierarchy && Engine.s_Defer == 0) Engine.Wake(c);
            return c;
        }

        // As in Unity, a script with only constructors taking arguments is still made (by its nearest
        // base type's parameterless constructor).
        static Component Create(Type type)
        {
            const System.Reflection.BindingFlags any = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;
            if (type.GetConstructor(any, null, Type.EmptyTypes, null) != null) return (Component)Activator.CreateInstance(type, true);
            object c = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
            Type t = type.BaseType;
            while (t.GetConstructor(any, null, Type.EmptyTypes, null) == null) t = t.BaseType;
            t.GetConstructor(any, null, Type.EmptyTypes, null).Invoke(c, null);
            return (Component)c;
        }

        internal Component Attach(Component c)
        {
            c.m_GameObject = this;
            m_Components.Add(c);
            if (!m_Asset) Engine.s_Components.Add(c);
            return c;
        }

        // A Transform subclass (RectTransform) takes the place of the plain Transform, as in Unity.
        internal Transform ReplaceTransform(Type type)
        {
            Transform old = m_Transform, t = (Transform)Activator.CreateInstance(type, true);
            t.m_LocalPosition = old.m_LocalPosition;
            t.m_LocalRotation = old.m_LocalRotation;
            t.m_LocalScale = old.m_LocalScale;
            t.m_Parent = old.m_Parent;
            if (t.m_Parent != null) t.m_Parent.m_Children[t.m_Parent.m_Children.IndexOf(old)] = t;
            foreach (Transform child in old.m_Children) { child.m_Parent = t; t.m_Children.Add(child); }
            t.m_GameObject = this;
            m_Components[m_Components.IndexOf(old)] = t;
            if (!m_Asset) Engine.s_Components[Engine.s_Components.IndexOf(old)] = t;
            old.m_Destroyed = true;
            m_Transform = t;
            return t;
        }

        private Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
                if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        internal T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            foreach (Component c in m_Components)
                if (!c.m_Destroyed && c is T t) found.Add(t);
            return found.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            if (!ActiveChain) return default(T);
            Component c = GetComponent(typeof(T));
            if (c != null) return (T)(object)c;
            foreach (Transform child in m_Transform.m_Children)
            {
                T found = child.gameObject.GetComponentInChildren<T>();
                if (found != null) return found;
            }
            return default(T);
        }

        internal T GetComponentInParent<T>()
        {
            for (Transform t = m_Transform; t != null; t = t.parent)
            {
                Component c = t.gameObject.GetComponent(typeof(T));
                if (c != null) return (T)(object)c;
            }
            return default(T);
        }

        /// <summary>
        /// A tag that is not defined gives null here, and an empty array in the plural form below;
        /// Unity throws for it.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in Engine.Live(typeof(GameObject)))
                if (go.tag == tag) return go;
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> found = new List<GameObject>();
            foreach (GameObject go in Engine.Live(typeof(GameObject)))
                if (go.tag == tag) found.Add(go);
            return found.ToArray();
        }

        /// <summary>
        /// Only a SphereCollider is added; Unity's sphere primitive also gets a MeshFilter and a
        /// MeshRenderer.
        /// </summary>
        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            GameObject go = new GameObject(type.ToString());
            go.AddComponent<SphereCollider>();
            return go;
        }
    }
}
