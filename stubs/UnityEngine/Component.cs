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

        /// <summary>
        /// An undefined tag here simply compares unequal, while Unity reports an error for a tag
        /// that is not defined.
        /// </summary>
        public bool CompareTag(string tag) { return m_gameObject.tag == tag; }

        public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }

        public T[] GetComponents<T>() { return m_gameObject.GetComponents<T>(); }

        public T GetComponentInChildren<T>() { return m_gameObject.GetComponentInChildren<T>(); }

        public T[] GetComponentsInChildren<T>() { return m_gameObject.GetComponentsInChildren<T>(); }

        public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_gameObject.GetComponentsInChildren<T>(includeInactive); }

        public void SendMessage(string methodName) { m_gameObject.SendMessage(methodName); }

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

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) routine.stop();
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in m_coroutines.ToArray()) c.stop();
        }

        internal override void onDeactivated() { StopAllCoroutines(); }
    }
}
