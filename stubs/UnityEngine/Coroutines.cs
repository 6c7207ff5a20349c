// Stand-in for the Unity engine: coroutines (nested, with the yield instructions the code yields),
// and Invoke/InvokeRepeating by method name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_owner;
        internal IEnumerator m_routine;
        internal string m_method;
        internal bool m_done;
        internal object m_wait;      // what the routine yielded last
        internal int m_yieldFrame;   // the frame in which it yielded
        internal float m_until;      // for WaitForSeconds
        internal Coroutine m_parent; // the coroutine waiting for this one
    }

    internal static class Coroutines
    {
        internal enum Phase { Fixed, Update, EndOfFrame }

        static readonly List<Coroutine> s_running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string method)
        {
            if (routine == null) return null;
            if (owner.m_destroyed || owner.gameObject == null || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { m_owner = owner, m_routine = routine, m_method = method };
            s_running.Add(c);
            Step(c);
            return c;
        }

        // Runs the routine to its next yield and notes what it waits for.
        static void Step(Coroutine c)
        {
            bool more;
            try
            {
                more = c.m_routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (c.m_done) return;
            if (!more)
            {
                Finish(c);
                return;
            }
            object y = c.m_routine.Current;
            c.m_wait = y;
            c.m_yieldFrame = Time.frameCount;
            if (y is WaitForSeconds) c.m_until = Time.time + ((WaitForSeconds)y).m_Seconds;
            else if (y is IEnumerator && !(y is CustomYieldInstruction))
            {
                Coroutine child = Start(c.m_owner, (IEnumerator)y, null);
                c.m_wait = child;
                if (child != null && !child.m_done) child.m_parent = c;
            }
            else if (y is Coroutine && !((Coroutine)y).m_done) ((Coroutine)y).m_parent = c;
        }

        static void Finish(Coroutine c)
        {
            c.m_done = true;
            s_running.Remove(c);
            Coroutine parent = c.m_parent;
            if (parent != null && !parent.m_done && ReferenceEquals(parent.m_wait, c)) Step(parent);
        }

        internal static void Run(Phase phase)
        {
            foreach (Coroutine c in s_running.ToArray())
            {
                if (c.m_done || !Ready(c, phase)) continue;
                if (c.m_owner.m_destroyed) { c.m_done = true; s_running.Remove(c); continue; }
                Step(c);
            }
        }

        static bool Ready(Coroutine c, Phase phase)
        {
            object y = c.m_wait;
            if (y is WaitForEndOfFrame) return phase == Phase.EndOfFrame;
            if (y is WaitForFixedUpdate) return phase == Phase.Fixed && Time.frameCount > c.m_yieldFrame;
            if (phase != Phase.Update || Time.frameCount <= c.m_yieldFrame) return false;
            if (y is WaitForSeconds) return Time.time >= c.m_until;
            if (y is Coroutine) return ((Coroutine)y).m_done && ((Coroutine)y).m_parent != c;
            if (y is CustomYieldInstruction) return !((CustomYieldInstruction)y).keepWaiting;
            if (y is AsyncOperation) return ((AsyncOperation)y).isDone;
            return true;
        }

        internal static void Stop(MonoBehaviour owner, string method)
        {
            foreach (Coroutine c in s_running.ToArray())
            {
                if (ReferenceEquals(c.m_owner, owner) && c.m_method == method)
                {
                    c.m_done = true;
                    s_running.Remove(c);
                }
            }
        }

        internal static void Stop(MonoBehaviour owner, Coroutine c)
        {
            if (c == null || !ReferenceEquals(c.m_owner, owner)) return;
            c.m_done = true;
            s_running.Remove(c);
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine c in s_running.ToArray())
                if (ReferenceEquals(c.m_owner, owner))
                {
                    c.m_done = true;
                    s_running.Remove(c);
                }
        }

        internal static void Clear()
        {
            foreach (Coroutine c in s_running) c.m_done = true;
            s_running.Clear();
        }
    }

    internal static class Invokes
    {
        class Entry
        {
            public MonoBehaviour m_owner;
            public string m_method;
            public float m_due, m_rate;
        }

        static readonly List<Entry> s_entries = new List<Entry>();

        internal static void Add(MonoBehaviour owner, string method, float time, float rate)
        {
            s_entries.Add(new Entry { m_owner = owner, m_method = method, m_due = Time.time + time, m_rate = rate });
        }

        internal static void Run()
        {
            foreach (Entry e in s_entries.ToArray())
            {
                if (!s_entries.Contains(e) || e.m_due > Time.time) continue;
                if (e.m_owner.m_destroyed) { s_entries.Remove(e); continue; }
                if (e.m_rate > 0f) e.m_due += e.m_rate;
                else s_entries.Remove(e);
                MethodInfo m = EngineLoop.FindMethod(e.m_owner.GetType(), e.m_method, 0);
                if (m == null) Debug.LogError("Trying to Invoke method: " + e.m_owner.GetType().Name + "." + e.m_method + " couldn't be called.");
                else EngineLoop.Call(e.m_owner, e.m_method);
            }
        }

        internal static void Cancel(MonoBehaviour owner, string method)
        {
            s_entries.RemoveAll(e => ReferenceEquals(e.m_owner, owner) && (method == null || e.m_method == method));
        }

        internal static void Clear() { s_entries.Clear(); }
    }
}
