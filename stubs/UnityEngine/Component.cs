// Stand-in for the Unity engine (UnityEngine): Component, Behaviour and MonoBehaviour with its coroutines and lifecycle.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized] internal GameObject m_gameObject;

        public GameObject gameObject { get { return m_gameObject; } }

        public Transform transform { get { return m_gameObject.transform; } }

        public override string name { get { return m_gameObject.name; } set { m_gameObject.name = value; } }

        public string tag { get { return m_gameObject.tag; } set { m_gameObject.tag = value; } }

        public bool CompareTag(string tag) { return m_gameObject.tag == tag; }

        public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }

        public Component GetComponent(Type type) { return m_gameObject.GetComponent(type); }

        public Component GetComponent(string type) { return m_gameObject.GetComponent(type); }

        public T[] GetComponents<T>() { return m_gameObject.GetComponents<T>(); }

        public T GetComponentInChildren<T>() { return m_gameObject.GetComponentInChildren<T>(); }

        public T GetComponentInChildren<T>(bool includeInactive) { return m_gameObject.GetComponentInChildren<T>(includeInactive); }

        public T[] GetComponentsInChildren<T>() { return m_gameObject.GetComponentsInChildren<T>(); }

        public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_gameObject.GetComponentsInChildren<T>(includeInactive); }

        public T GetComponentInParent<T>() { return m_gameObject.GetComponentInParent<T>(); }

        public void SendMessage(string methodName) { m_gameObject.SendMessage(methodName); }

        public void SendMessage(string methodName, object value) { m_gameObject.SendMessage(methodName, value); }

        public void SendMessage(string methodName, object value, SendMessageOptions options) { m_gameObject.SendMessage(methodName, value, options); }

        public void BroadcastMessage(string methodName) { m_gameObject.BroadcastMessage(methodName); }

        public void BroadcastMessage(string methodName, object parameter) { m_gameObject.BroadcastMessage(methodName, parameter); }

        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { m_gameObject.BroadcastMessage(methodName, parameter, options); }

        /// <summary>Fills the list (cleared first) with the object's components of that type.</summary>
        public void GetComponents<T>(System.Collections.Generic.List<T> results) { results.Clear(); results.AddRange(GetComponents<T>()); }
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;
        [NonSerialized] internal bool m_awoken;
        [NonSerialized] internal bool m_onEnableCalled;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (m_gameObject == null || !m_gameObject.inScene || !m_awoken || !m_gameObject.activeInHierarchy) return;
                if (value) enableNow(); else disableNow();
            }
        }

        public bool isActiveAndEnabled { get { return m_Enabled && m_gameObject != null && m_gameObject.activeInHierarchy; } }

        internal void activate()
        {
            if (!m_awoken)
            {
                m_awoken = true;
                Messages.lifecycle(this, "Awake");
            }
            if (m_Enabled && !m_destroyed && m_gameObject.activeInHierarchy) enableNow();
        }

        internal void deactivate()
        {
            if (m_onEnableCalled) disableNow();
            onDeactivated();
        }

        void enableNow()
        {
            if (m_onEnableCalled) return;
            m_onEnableCalled = true;
            Messages.lifecycle(this, "OnEnable");
        }

        void disableNow()
        {
            if (!m_onEnableCalled) return;
            m_onEnableCalled = false;
            Messages.lifecycle(this, "OnDisable");
        }

        internal virtual void onDeactivated() { }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool m_started;
        [NonSerialized] internal List<Coroutine> m_coroutines = new List<Coroutine>();
        [NonSerialized] internal List<Invocation> m_invokes = new List<Invocation>();

        internal class Invocation
        {
            public string method;
            public float at;
            public float repeat;
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) return null;
            if (m_gameObject == null || !m_gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine);
            m_coroutines.Add(c);
            c.step();
            return c;
        }

        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = Messages.find(GetType(), methodName, value);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            Coroutine c = StartCoroutine((IEnumerator)Messages.invoke(this, m, value));
            if (c != null) c.m_methodName = methodName;
            return c;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) routine.stop();
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in m_coroutines.ToArray())
                if (c.m_routine == routine) c.stop();
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in m_coroutines.ToArray())
                if (c.m_methodName == methodName) c.stop();
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in m_coroutines.ToArray()) c.stop();
        }

        public void Invoke(string methodName, float time)
        {
            m_invokes.Add(new Invocation { method = methodName, at = Time.time + time, repeat = -1f });
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            m_invokes.Add(new Invocation { method = methodName, at = Time.time + time, repeat = repeatRate });
        }

        public void CancelInvoke() { m_invokes.Clear(); }

        public void CancelInvoke(string methodName) { m_invokes.RemoveAll(i => i.method == methodName); }

        public bool IsInvoking(string methodName) { return m_invokes.Exists(i => i.method == methodName); }

        internal override void onDeactivated() { StopAllCoroutines(); }

        internal void runInvokes()
        {
            foreach (Invocation i in m_invokes.ToArray())
            {
                if (Time.time < i.at || !m_invokes.Contains(i)) continue;
                if (i.repeat < 0f) m_invokes.Remove(i); else i.at += Mathf.Max(i.repeat, 0.0001f);
                var m = Messages.find(GetType(), i.method, null);
                if (m != null) Messages.call(this, m, null);
            }
        }

        public static void print(object message) { Debug.Log(message); }
    }
}
