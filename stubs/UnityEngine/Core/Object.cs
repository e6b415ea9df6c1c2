// Stand-in for Unity's UnityEngine.Object: null-on-destroy equality, names, Instantiate (a deep copy of
// the hierarchy with references into it pointed at the copies), Destroy and the Find* calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        static int s_NextId;
        int m_Id = ++s_NextId;
        internal string m_Name = "";
        internal bool m_Destroyed;

        public string name
        {
            get { return this is Component c ? c.gameObject.m_Name : m_Name; }
            set { if (this is Component c) c.gameObject.m_Name = value; else m_Name = value; }
        }

        /// <summary>
        /// Internal in this stub, whereas Unity's GetInstanceID is public.
        /// </summary>
        internal int GetInstanceID() { return m_Id; }

        static bool Alive(Object o) { return (object)o != null && !o.m_Destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            if ((object)a == null || (object)b == null) return !Alive(a) && !Alive(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return Alive(o); }

        /// <summary>
        /// Unity's Equals follows the same rule as ==. Here Equals compares references only, so a
        /// destroyed object is not Equals to null and equals only itself.
        /// </summary>
        public override bool Equals(object other) { return ReferenceEquals(this, other); }
        public override int GetHashCode() { return m_Id; }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static void Destroy(Object obj) { Destroy(obj, 0); }
        public static void Destroy(Object obj, float delay) { if (Alive(obj)) Engine.QueueDestroy(obj, delay); }
        public static void DestroyImmediate(Object obj) { if (Alive(obj)) Engine.DestroyNow(obj); }

        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            // For a child this marks its root, whereas Unity only accepts root objects and logs a
            // warning for a child.
            if (go != null) go.transform.root.gameObject.m_KeepOnLoad = true;
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (Object o in Engine.Live(type)) return o;
            return null;
        }
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

        // The array has the asked element type, so "as Ball[]" works on the result, as in Unity.
        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = new List<Object>(Engine.Live(type));
            Array a = Array.CreateInstance(type, found.Count);
            for (int i = 0; i < found.Count; i++) a.SetValue(found[i], i);
            return (Object[])a;
        }
        public static T[] FindObjectsOfType<T>() where T : Object { return (T[])FindObjectsOfType(typeof(T)); }

        public static Object Instantiate(Object original) { return Clone(original, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Clone(original, Tuple.Create(position, rotation));
        }
        public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Clone(original, Tuple.Create(position, rotation));
        }

        static Object Clone(Object original, Tuple<Vector3, Quaternion> pose)
        {
            if (!Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                // A shallow copy: reference fields such as lists and arrays stay shared with the
                // original, whereas Unity's Instantiate copies an asset's serialized data.
                Object copy = (Object)original.MemberwiseClone();
                copy.m_Id = ++s_NextId;
                copy.m_Name += "(Clone)";
                return copy;
            }
            Cloner cloner = new Cloner();
            Engine.s_Defer++;
            GameObject root;
            try
            {
                root = cloner.CloneTree(source, null);
                root.m_Name = source.m_Name + "(Clone)";
                root.transform.position = pose == null ? source.transform.position : pose.Item1;
                root.transform.rotation = pose == null ? source.transform.rotation : pose.Item2;
                cloner.CopyAll();
            }
            finally { Engine.s_Defer--; }
            if (root.activeInHierarchy) Engine.Activated(root);
            return cloner.Map[original];
        }

        // Copies what Unity serializes: on the project's types the public and [SerializeField] fields of
        // serializable types; on stand-in types every field except the engine's own bookkeeping.
        // Unity objects inside the copied hierarchy are replaced by their copies, also inside lists and
        // arrays; [Serializable] classes are copied field by field.
        class Cloner
        {
            public readonly Dictionary<Object, Object> Map = new Dictionary<Object, Object>();
            readonly List<Component> m_Sources = new List<Component>();
            static readonly Dictionary<Type, List<FieldInfo>> s_Fields = new Dictionary<Type, List<FieldInfo>>();

            public GameObject CloneTree(GameObject src, Transform parent)
            {
                GameObject go = new GameObject(src.m_Name);
                go.tag = src.tag;
                go.layer = src.layer;
                go.m_ActiveSelf = src.m_ActiveSelf;
                if (src.transform.GetType() != typeof(Transform)) go.ReplaceTransform(src.transform.GetType());
                Transform t = go.transform, st = src.transform;
                t.SetParent(parent, false);
                t.localPosition = st.localPosition;
                t.localRotation = st.localRotation;
                t.localScale = st.localScale;
                Map[src] = go;
                Map[st] = t;
                if (st.GetType() != typeof(Transform)) m_Sources.Add(st);
                foreach (Component c in src.m_Components)
                {
                    if (c is Transform) continue;
                    Map[c] = go.Attach((Component)Activator.CreateInstance(c.GetType(), true));
                    m_Sources.Add(c);
                }
                for (int i = 0; i < st.childCount; i++) CloneTree(st.GetChild(i).gameObject, t);
                return go;
            }

            public void CopyAll()
            {
                foreach (Component c in m_Sources)
                {
                    foreach (FieldInfo f in Fields(c.GetType())) f.SetValue(Map[c], Copy(f.GetValue(c), 0));
                    if (c is Behaviour b) ((Behaviour)Map[c]).m_Enabled = b.m_Enabled;
                }
            }


            object Copy(object v, int depth)
            {
                if (v == null || v is string || v.GetType().IsValueType) return v;
                if (v is Object o) return Map.TryGetValue(o, out Object m) ? m : o;
                if (v is Delegate d) return d.Target is Object t && Map.ContainsKey(t)
                    ? Delegate.CreateDelegate(d.GetType(), Map[t], d.Method) : d;
                if (depth > 10) return v;
                if (v is Array a)
                {
                    Array n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) n.SetValue(Copy(a.GetValue(i), depth + 1), i);
                    return n;
                }
                if (v is IList list && v.GetType().IsGenericType)
                {
                    IList n = (IList)Activator.CreateInstance(v.GetType());
                    foreach (object e in list) n.Add(Copy(e, depth + 1));
                    return n;
                }
                Type type = v.GetType();
                if (type.IsDefined(typeof(SerializableAttribute), false) && !type.FullName.StartsWith("System."))
                {
                    object n = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
                        null, Type.EmptyTypes, null) != null
                        ? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
                    foreach (FieldInfo f in Fields(type)) f.SetValue(n, Copy(f.GetValue(v), depth + 1));
                    return n;
                }
                return v;
            }

            static List<FieldInfo> Fields(Type type)
            {
                if (s_Fields.TryGetValue(type, out List<FieldInfo> list)) return list;
                list = new List<FieldInfo>();
                for (Type t = type; t != null && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                {
                    if (t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(Transform)) continue;
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (Copied(f)) list.Add(f);
                }
                s_Fields[type] = list;
                return list;
            }

            static bool Copied(FieldInfo f)
            {
                if (f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
                if (f.DeclaringType.Assembly == typeof(Object).Assembly) return true;
                return !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Serializable(f.FieldType);
            }

            static bool Serializable(Type t)
            {
                if (t.IsArray) return Serializable(t.GetElementType());
                if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0]);
                if (typeof(Delegate).IsAssignableFrom(t)) return false;
                return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
                    || (t.IsClass && t.IsDefined(typeof(SerializableAttribute), false));
            }
        }
    }
}
