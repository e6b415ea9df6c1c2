// Stand-in for Unity's coroutines: yield null, WaitForSeconds (game time), WaitForEndOfFrame, a nested
// IEnumerator or Coroutine (waited for); they end when their object is deactivated or destroyed.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal string m_Name;
        internal bool m_Done, m_Waiting, m_EndOfFrame;
        internal int m_ResumeFrame;
        internal double m_ResumeTime;
        internal Coroutine m_Parent;
    }

    internal static class Coroutines
    {
        static readonly List<Coroutine> s_Running = new List<Coroutine>();

        internal static void Reset() { s_Running.Clear(); }

        // Runs the routine at once up to its first yield, as Unity does.
        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { m_Owner = owner, m_Routine = routine, m_Name = name };
            s_Running.Add(c);
            Step(c);
            return c;
        }

        internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (Coroutine c in s_Running.ToArray())
                if (c.m_Owner == owner && match(c)) { c.m_Done = true; s_Running.Remove(c); }
        }

        // After Update: routines that yielded null or whose WaitForSeconds has passed.
        internal static void Resume()
        {
            foreach (Coroutine c in s_Running.ToArray())
                if (!c.m_Done && !c.m_Waiting && !c.m_EndOfFrame && c.m_ResumeFrame <= Engine.s_Frame && c.m_ResumeTime <= Time.s_Time)
                    Step(c);
        }

        internal static void EndOfFrame()
        {
            foreach (Coroutine c in s_Running.ToArray())
                if (!c.m_Done && c.m_EndOfFrame) { c.m_EndOfFrame = false; Step(c); }
        }

        static void Step(Coroutine c)
        {
            bool more;
            try { more = c.m_Routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (c.m_Done) return;
            if (!more)
            {
                c.m_Done = true;
                s_Running.Remove(c);
                Coroutine parent = c.m_Parent;
                if (parent != null && !parent.m_Done) { parent.m_Waiting = false; Step(parent); }
                return;
            }
            object y = c.m_Routine.Current;
            c.m_ResumeFrame = Engine.s_Frame + 1;
            c.m_ResumeTime = 0;
            if (y is WaitForSeconds w) c.m_ResumeTime = Time.s_Time + w.m_Seconds - 1e-4;
            else if (y is WaitForEndOfFrame) c.m_EndOfFrame = true;
            else if (y is IEnumerator nested) y = Start(c.m_Owner, nested, null);
            if (y is Coroutine child && !child.m_Done) { child.m_Parent = c; c.m_Waiting = true; }
        }
    }
}
