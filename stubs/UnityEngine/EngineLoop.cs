// Stand-in for the Unity engine: the player's frame loop, run headless. It keeps the loaded objects,
// calls the scripts' messages (Awake, OnEnable, Start, Update, LateUpdate, OnDisable,
// OnDestroy), runs coroutines and invokes by the frame's time, destroys what was marked and ends the
// frame's touches (Input).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal static readonly List<GameObject> s_gameObjects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        static readonly List<KeyValuePair<Object, float>> s_pendingDestroy = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<Tuple<Type, string, int>, MethodInfo> s_methods = new Dictionary<Tuple<Type, string, int>, MethodInfo>();
        static bool s_started;

        // The engine starts with the first object made or the first frame run.
        static EngineLoop() { EnsureStarted(); }

        /// <summary>Milliseconds each frame sleeps (for runs that wait on a socket); 0 by default.</summary>
        public static int FrameSleepMs { get; set; }

        /// <summary>Runs up to n frames (fewer once Application.Quit was called); returns how many ran.</summary>
        public static int RunFrames(int n)
        {
            EnsureStarted();
            int ran = 0;
            while (ran < n && !Application.s_quit)
            {
                Frame();
                ran++;
            }
            return ran;
        }

        /// <summary>Runs frames until done() is true, at most maxFrames (or until Application.Quit); returns done().</summary>
        public static bool RunUntil(Func<bool> done, int maxFrames)
        {
            EnsureStarted();
            int ran = 0;
            while (!done() && ran < maxFrames && !Application.s_quit)
            {
                Frame();
                ran++;
            }
            return done();
        }

        /// <summary>Destroys every object and clears the engine's static state, so each run starts clean.</summary>
        public static void Reset()
        {
            EnsureStarted();
            foreach (GameObject go in s_gameObjects.ToArray())
                if (go.transform.parent == null) DestroyNow(go);
            s_gameObjects.Clear();
            s_behaviours.Clear();
            s_pendingDestroy.Clear();
            Coroutines.Clear();
            Invokes.Clear();
            Time.Reset();
            Application.s_quit = false;
            SceneManagement.SceneManager.Reset();
            PlayerPrefs.Reset();
            Input.Reset();
        }

        static void EnsureStarted()
        {
            if (s_started) return;
            s_started = true;
            System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);
        }

        static void Frame()
        {
            Time.Advance();
            foreach (MonoBehaviour b in s_behaviours.ToArray())
            {
                if (b.m_destroyed || b.m_started || !b.isActiveAndEnabled) continue;
                b.m_started = true;
                object r = Call(b, "Start");
                if (r is IEnumerator && !b.m_destroyed) b.StartCoroutine((IEnumerator)r);
            }
            Coroutines.Run(Coroutines.Phase.Fixed);
            Each("Update");
            Invokes.Run();
            Coroutines.Run(Coroutines.Phase.Update);
            Each("LateUpdate");
            Coroutines.Run(Coroutines.Phase.EndOfFrame);
            Input.EndFrame();
            foreach (KeyValuePair<Object, float> p in s_pendingDestroy.ToArray())
            {
                if (p.Value > Time.time) continue;
                s_pendingDestroy.Remove(p);
                DestroyNow(p.Key);
            }
            if (FrameSleepMs > 0) System.Threading.Thread.Sleep(FrameSleepMs);
        }

        static void Each(string message)
        {
            foreach (MonoBehaviour b in s_behaviours.ToArray())
                if (!b.m_destroyed && b.m_started && b.isActiveAndEnabled) Call(b, message);
        }

        // ---- activation ----
        // Brings every script under go in line with its active state: Awake once the object is active,
        // OnEnable/OnDisable as it turns on or off; coroutines stop when the object goes inactive.
        internal static void Activate(GameObject go)
        {
            if (ReferenceEquals(go, null) || go.m_destroyed) return;
            foreach (Component c in go.m_components.ToArray())
                if (c is MonoBehaviour) Sync((MonoBehaviour)c);
            Transform t = go.transform;
            for (int i = 0; i < t.childCount; i++) Activate(t.GetChild(i).gameObject);
        }

        internal static void Sync(MonoBehaviour b)
        {
            if (b.m_destroyed) return;
            bool run = b.gameObject.activeInHierarchy;
            if (run && !b.m_awoken)
            {
                b.m_awoken = true;
                Call(b, "Awake");
                if (b.m_destroyed) return;
                run = b.gameObject.activeInHierarchy;
            }
            bool on = run && b.m_enabled && b.m_awoken;
            if (on && !b.m_onEnabled)
            {
                b.m_onEnabled = true;
                Call(b, "OnEnable");
            }
            else if (!on && b.m_onEnabled)
            {
                b.m_onEnabled = false;
                Call(b, "OnDisable");
            }
            if (!run) Coroutines.StopAll(b);
        }

        // ---- destroying ----
        internal static void ScheduleDestroy(Object obj, float delay)
        {
            s_pendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_destroyed) return;
            GameObject go = obj as GameObject;
            if (go != null)
            {
                Transform t = go.transform;
                while (t.childCount > 0) DestroyNow(t.GetChild(t.childCount - 1).gameObject);
                foreach (Component c in go.m_components.ToArray())
                    if (!(c is Transform)) DestroyNow(c);
                t.Attach(null);
                go.m_destroyed = true;
                t.m_destroyed = true;
                s_gameObjects.Remove(go);
                return;
            }
            Component comp = obj as Component;
            if (comp is Transform) return;
            MonoBehaviour b = comp as MonoBehaviour;
            if (b != null)
            {
                if (b.m_onEnabled)
                {
                    b.m_onEnabled = false;
                    Call(b, "OnDisable");
                }
                Coroutines.StopAll(b);
                Invokes.Cancel(b, null);
                if (b.m_awoken) Call(b, "OnDestroy");
                s_behaviours.Remove(b);
            }
            if (comp != null && comp.m_gameObject != null) comp.m_gameObject.m_components.Remove(comp);
            obj.m_destroyed = true;
        }

        // ---- messages ----
        internal static MethodInfo FindMethod(Type type, string name, int args)
        {
            Tuple<Type, string, int> key = Tuple.Create(type, name, args);
            MethodInfo found;
            if (s_methods.TryGetValue(key, out found)) return found;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length == args && !m.ContainsGenericParameters) { found = m; break; }
            s_methods[key] = found;
            return found;
        }

        internal static object Call(MonoBehaviour b, string name)
        {
            MethodInfo m = FindMethod(b.GetType(), name, 0);
            return m == null ? null : Invoke(b, m, null);
        }

        // Calls the method named on b with the value (or with nothing); true when b has it.
        internal static bool CallMessage(MonoBehaviour b, string name, object value)
        {
            MethodInfo m = FindMethod(b.GetType(), name, 1);
            if (m != null && (value == null || m.GetParameters()[0].ParameterType.IsInstanceOfType(value)))
            {
                Invoke(b, m, new object[] { value });
                return true;
            }
            m = FindMethod(b.GetType(), name, 0);
            if (m == null) return false;
            Invoke(b, m, null);
            return true;
        }

        static object Invoke(MonoBehaviour b, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(b, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }
    }
}
