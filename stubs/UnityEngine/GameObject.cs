// Stand-in for the Unity engine (UnityEngine): GameObject, its components and its activity.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> m_components = new List<Component>();
        [NonSerialized] internal bool m_activeSelf = true;
        /// <summary>A prefab or asset: not in the scene, runs no lifecycle; Instantiate copies it into the scene.</summary>
        [NonSerialized] internal bool m_asset;
        /// <summary>Stands for prefab content nobody drew: asked for what it lacks, it makes a blank one.</summary>
        [NonSerialized] internal bool m_placeholder;
        [NonSerialized] readonly Transform m_transform;

        public int layer;
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, true) { }

        public GameObject(string name, params Type[] components) : this(name, true)
        {
            foreach (Type t in components) AddComponent(t);
        }

        internal GameObject(string name, bool register)
        {
            this.name = name;
            m_transform = new Transform();
            m_transform.m_gameObject = this;
            m_components.Add(m_transform);
            if (register) EngineHost.register(this);
        }

        /// <summary>A blank asset standing for a prefab that nobody drew.</summary>
        internal static GameObject placeholderAsset(string name)
        {
            var go = new GameObject(name, false);
            go.m_asset = true;
            go.m_placeholder = true;
            return go;
        }

        public Transform transform { get { return m_transform; } }

        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get { return m_activeSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                if (!m_activeSelf || m_destroyed) return false;
                Transform p = m_transform.m_parent;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }

        internal bool inScene { get { return !m_asset && !m_destroyed; } }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value) return;
            bool was = activeInHierarchy;
            m_activeSelf = value;
            activityChanged(was);
        }

        internal void activityChanged(bool was)
        {
            bool now = activeInHierarchy;
            if (was == now || m_asset) return;
            if (now) wake(); else sleep();
        }

        /// <summary>Runs Awake (once) and OnEnable on this object and its active children, as activation does.</summary>
        internal void wake()
        {
            foreach (Component c in m_components.ToArray())
                if (c is Behaviour b && !b.m_destroyed) b.activate();
            foreach (Transform child in m_transform.m_children.ToArray())
                if (child.gameObject.m_activeSelf) child.gameObject.wake();
        }

        internal void sleep()
        {
            foreach (Component c in m_components.ToArray())
                if (c is Behaviour b) b.deactivate();
            foreach (Transform child in m_transform.m_children.ToArray())
                if (child.gameObject.m_activeSelf) child.gameObject.sleep();
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type componentType)
        {
            var c = (Component)Cloner.createLike(componentType);
            c.m_gameObject = this;
            m_components.Add(c);
            if (m_placeholder) Placeholders.fill(c, this);
            if (!m_asset && activeInHierarchy && c is Behaviour b) b.activate();
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_components)
                if (!c.m_destroyed && type.IsInstanceOfType(c)) return c;
            // Unlike Unity, where a missing component gives null, a placeholder in this stub adds
            // a blank component of that type (when Placeholders.canMake allows it) and returns it,
            // so the object gains it.
            if (m_placeholder && Placeholders.canMake(type)) return AddComponent(type);
            return null;
        }

        public Component GetComponent(string type)
        {
            foreach (Component c in m_components)
                if (!c.m_destroyed && c.GetType().Name == type) return c;
            Type t = m_placeholder ? Placeholders.typeNamed(type) : null;
            // As with the typed lookup, a placeholder here adds the named component instead of
            // giving null as Unity does, but only when Placeholders.typeNamed resolves the name
            // and canMake allows the type.
            return t != null && Placeholders.canMake(t) ? AddComponent(t) : null;
        }

        public T[] GetComponents<T>()
        {
            var found = new List<T>();
            foreach (Component c in m_components)
                if (!c.m_destroyed && c is T t) found.Add(t);
            return found.ToArray();
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var found = new List<T>();
            collect(found, includeInactive);
            return found.ToArray();
        }

        void collect<T>(List<T> found, bool includeInactive)
        {
            if (!includeInactive && !m_activeSelf) return;
            foreach (Component c in m_components)
                if (!c.m_destroyed && c is T t) found.Add(t);
            foreach (Transform child in m_transform.m_children)
                if (!child.gameObject.m_destroyed) child.gameObject.collect(found, includeInactive);
        }

        /// <summary>An active scene object by name, or by a path from a root ("/Root/Child").</summary>
        public static GameObject Find(string name)
        {
            string path = name.TrimStart('/');
            string first = path.Split('/')[0];
            foreach (GameObject go in EngineHost.liveObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (path.Contains("/"))
                {
                    if (go.transform.m_parent != null || go.name != first) continue;
                    Transform t = go.transform.findPath(path.Substring(first.Length + 1), false);
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                else if (go.name == name) return go;
            }
            return null;
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }

        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!deliver(methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }

        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            if (!broadcast(methodName, parameter) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }

        bool broadcast(string methodName, object parameter)
        {
            if (!activeInHierarchy) return false;
            bool any = deliver(methodName, parameter);
            foreach (Transform child in m_transform.m_children.ToArray())
                any |= child.gameObject.broadcast(methodName, parameter);
            return any;
        }

        bool deliver(string methodName, object value)
        {
            bool any = false;
            foreach (Component c in m_components.ToArray())
            {
                if (!(c is MonoBehaviour) || c.m_destroyed) continue;
                MethodInfo m = Messages.find(c.GetType(), methodName, value);
                if (m == null) continue;
                any = true;
                Messages.call(c, m, value);
            }
            return any;
        }
    }
}
