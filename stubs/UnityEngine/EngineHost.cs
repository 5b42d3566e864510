// Stand-in for the Unity engine (UnityEngine): the host's one entry, the frame loop, and message calls by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The host's part of the engine: a program (the example, a test) resets it, runs frames and quits.
    /// Each frame runs Start for new behaviours, Update, coroutines, LateUpdate,
    /// end-of-frame coroutines, then the destroys of that frame.
    /// </summary>
    public static class EngineHost
    {
        static readonly List<GameObject> s_objects = new List<GameObject>();
        static readonly List<KeyValuePair<Object, float>> s_pendingDestroys = new List<KeyValuePair<Object, float>>();

        /// <summary>Ends every object and starts anew, as a fresh start of the application would. Saved PlayerPrefs stay.</summary>
        public static void Reset()
        {
            // Ending an object tells its behaviours OnDestroy, so what they hooked elsewhere is let go.
            foreach (GameObject go in s_objects.ToArray())
                foreach (Component c in go.m_components.ToArray())
                    if (c is MonoBehaviour mb && mb.m_awoken && !c.m_destroyed) Messages.lifecycle(mb, "OnDestroy");
            foreach (GameObject go in s_objects.ToArray()) markDestroyed(go);
            s_objects.Clear();
            s_pendingDestroys.Clear();
            Time.reset();
            Random.reset();
            Resources.reset();
            PlayerPrefs.restoreSaved();
        }

        public static void Frame(float deltaTime)
        {
            // The frame length is whatever the host passes and no clock is read, unlike Unity,
            // which measures the real time between frames.
            Time.advance(deltaTime);
            foreach (MonoBehaviour b in behaviours())
            {
                if (b.m_started || !b.isActiveAndEnabled || b.m_destroyed) continue;
                b.m_started = true;
                object r = Messages.lifecycle(b, "Start");
                if (r is IEnumerator e && b.isActiveAndEnabled) b.StartCoroutine(e);
            }
            callStarted("Update");
            foreach (MonoBehaviour b in behaviours())
            {
                foreach (Coroutine c in b.m_coroutines.ToArray()) c.resume(false);
            }
            callStarted("LateUpdate");
            foreach (MonoBehaviour b in behaviours())
                foreach (Coroutine c in b.m_coroutines.ToArray()) c.resume(true);
            runDestroys();
        }

        /// <summary>Runs frames of the given length until the game time has gone by.</summary>
        public static void Run(float seconds, float deltaTime)
        {
            float end = Time.time + seconds;
            while (Time.time < end - 1e-5f) Frame(deltaTime);
        }

        /// <summary>The application pauses (true) or resumes (false).</summary>
        public static void Pause(bool paused)
        {
            foreach (MonoBehaviour b in behaviours()) Messages.lifecycle(b, "OnApplicationPause", paused);
        }

        /// <summary>The application quits: every behaviour hears OnApplicationQuit and PlayerPrefs are saved.</summary>
        public static void Quit()
        {
            foreach (MonoBehaviour b in behaviours()) Messages.lifecycle(b, "OnApplicationQuit");
            PlayerPrefs.Save();
        }

        static void callStarted(string message)
        {
            foreach (MonoBehaviour b in behaviours())
                if (b.m_started && b.isActiveAndEnabled && !b.m_destroyed) Messages.lifecycle(b, message);
        }

        internal static List<MonoBehaviour> behaviours()
        {
            var all = new List<MonoBehaviour>();
            foreach (GameObject go in s_objects.ToArray())
                foreach (Component c in go.m_components)
                    if (c is MonoBehaviour b && !b.m_destroyed) all.Add(b);
            return all;
        }

        internal static List<GameObject> liveObjects() { return new List<GameObject>(s_objects); }

        internal static void register(GameObject go)
        {
            if (!go.m_asset && !s_objects.Contains(go)) s_objects.Add(go);
        }

        internal static void scheduleDestroy(Object obj, float delay)
        {
            s_pendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        static void runDestroys()
        {
            foreach (var pending in s_pendingDestroys.ToArray())
            {
                if (pending.Value > Time.time + 1e-6f) continue;
                s_pendingDestroys.Remove(pending);
                destroyNow(pending.Key);
            }
        }

        internal static void destroyNow(Object obj)
        {
            if (Object.isNull(obj)) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) go.sleep();
                destroyTree(go);
                if (go.transform.m_parent != null) go.transform.m_parent.m_children.Remove(go.transform);
            }
            else if (obj is Transform)
                Debug.LogError("Destroying the transform component is not permitted.");
            else if (obj is Component c)
            {
                if (c is Behaviour b && c.gameObject.activeInHierarchy) b.deactivate();
                if (c is MonoBehaviour mb && mb.m_awoken) Messages.lifecycle(mb, "OnDestroy");
                c.m_destroyed = true;
                c.gameObject.m_components.Remove(c);
            }
            else obj.m_destroyed = true;
        }

        static void destroyTree(GameObject go)
        {
            foreach (Component c in go.m_components.ToArray())
                if (c is MonoBehaviour mb && mb.m_awoken) Messages.lifecycle(mb, "OnDestroy");
            foreach (Transform child in go.transform.m_children.ToArray()) destroyTree(child.gameObject);
            markDestroyed(go);
        }

        static void markDestroyed(GameObject go)
        {
            foreach (Component c in go.m_components)
            {
                c.m_destroyed = true;
                if (c is MonoBehaviour mb) mb.m_coroutines.Clear();
            }
            go.m_destroyed = true;
            s_objects.Remove(go);
        }
    }

    /// <summary>Finds and calls the methods that the engine calls by name (Awake, Update, SendMessage targets).</summary>
    static class Messages
    {
        static readonly Dictionary<string, MethodInfo> s_cache = new Dictionary<string, MethodInfo>();

        internal static MethodInfo find(Type type, string name, object value)
        {
            string key = type.FullName + ":" + name + ":" + (value == null ? "" : value.GetType().FullName);
            if (s_cache.TryGetValue(key, out MethodInfo cached)) return cached;
            MethodInfo found = null;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 0 || (ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value))))
                    {
                        if (found == null || ps.Length > 0) found = m;
                    }
                }
            }
            s_cache[key] = found;
            return found;
        }

        internal static object invoke(object target, MethodInfo m, object value)
        {
            return m.Invoke(target, m.GetParameters().Length == 0 ? null : new object[] { value });
        }

        /// <summary>As the engine does, an exception in a script is logged and the rest goes on.</summary>
        internal static object call(object target, MethodInfo m, object value)
        {
            try { return invoke(target, m, value); }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        internal static object lifecycle(Behaviour b, string name) { return lifecycle(b, name, null); }

        internal static object lifecycle(Behaviour b, string name, object value)
        {
            if (!(b is MonoBehaviour)) return null;
            MethodInfo m = find(b.GetType(), name, value);
            return m == null ? null : call(b, m, value);
        }
    }
}
