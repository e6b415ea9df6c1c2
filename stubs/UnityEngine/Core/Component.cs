// Stand-in for Unity's Component, Behaviour and MonoBehaviour (coroutines, print).
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;
        internal bool m_Awoken, m_Started;

        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject.transform; } }

        public bool CompareTag(string t) { return m_GameObject.tag == t; }
        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }
        public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(); }
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (value == m_Enabled) return;
                m_Enabled = value;
                if (m_Awoken && !m_Destroyed && m_GameObject.activeInHierarchy) Engine.Send(this, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public static void print(object message) { Debug.Log(message); }

        public Coroutine StartCoroutine(IEnumerator routine) { return Coroutines.Start(this, routine, null); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            object result = Engine.Call(this, methodName, value);
            // A method not found gives null here with no message; Unity logs an error.
            return result is IEnumerator e ? Coroutines.Start(this, e, methodName) : null;
        }

        public void StopCoroutine(Coroutine routine) { Coroutines.Stop(this, c => c == routine); }
        public void StopCoroutine(string methodName) { Coroutines.Stop(this, c => c.m_Name == methodName); }
        public void StopAllCoroutines() { Coroutines.Stop(this, c => true); }
    }
}
