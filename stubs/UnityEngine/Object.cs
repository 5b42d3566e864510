// Stand-in for the Unity engine (UnityEngine): the base of every engine object. No renderer; one scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool m_destroyed;
        [NonSerialized] static int s_nextId = 1;
        [NonSerialized] int m_instanceId = s_nextId++;
        [SerializeField] string m_name = string.Empty;

        public virtual string name { get { return m_name; } set { m_name = value; } }

        internal static bool isNull(Object o) { return ReferenceEquals(o, null) || o.m_destroyed; }

        public static implicit operator bool(Object o) { return !isNull(o); }

        public static bool operator ==(Object a, Object b)
        {
            bool an = isNull(a), bn = isNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public override bool Equals(object other)
        {
            if (other == null) return isNull(this);
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode() { return m_instanceId; }

        /// <summary>
        /// Uses the short type name, as in "Cube (GameObject)", where Unity writes the full one,
        /// "Cube (UnityEngine.GameObject)".
        /// </summary>
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        public static void Destroy(Object obj, float t)
        {
            if (!isNull(obj)) EngineHost.scheduleDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (!isNull(obj)) EngineHost.destroyNow(obj);
        }

        /// <summary>There is one scene and it is never unloaded, so every object already lives on.</summary>
        public static void DontDestroyOnLoad(Object target) { }

        public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.instantiate(original, null); }

        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Cloner.instantiate(original, parent); }

        /// <summary>
        /// Only components are matched, so FindObjectOfType&lt;GameObject&gt;() gives null here,
        /// while Unity returns an active GameObject.
        /// </summary>
        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in EngineHost.liveObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.m_components)
                    if (c is T t) return t;
            }
            return null;
        }

        internal Object memberwiseCopy() { return (Object)MemberwiseClone(); }
    }

    /// <summary>Copies objects the way Instantiate does: a GameObject with its whole tree, references inside the tree pointing at the copies.</summary>
    static class Cloner
    {
        internal static Object instantiate(Object original, Transform parent)
        {
            if (Object.isNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcRoot = original is GameObject g ? g : (original as Component)?.gameObject;
            if (srcRoot == null)
            {
                // The copy is shallow, so reference fields such as a Material's value tables stay
                // shared with the original, while Unity's copy is independent.
                Object plain = original.memberwiseCopy();
                plain.name = original.name + "(Clone)";
                return plain;
            }
            var map = new Dictionary<Object, Object>();
            var made = new List<GameObject>();
            GameObject root = copyTree(srcRoot, map, made);
            root.name = srcRoot.name + "(Clone)";
            foreach (GameObject go in made)
                foreach (Component c in go.m_components)
                    if (!(c is Transform)) remapFields(c, map);
            if (parent != null) root.transform.SetParent(parent, false);
            foreach (GameObject go in made) EngineHost.register(go);
            foreach (GameObject go in made)
                if (go.activeInHierarchy) go.wake();
            return map[original];
        }

        static GameObject copyTree(GameObject src, Dictionary<Object, Object> map, List<GameObject> made)
        {
            var go = new GameObject(src.name, false);
            go.m_activeSelf = src.m_activeSelf;
            go.m_placeholder = src.m_placeholder;
            go.layer = src.layer;
            go.tag = src.tag;
            map[src] = go;
            made.Add(go);
            Transform t = go.transform, st = src.transform;
            t.m_localPosition = st.m_localPosition;
            t.m_localRotation = st.m_localRotation;
            t.m_localScale = st.m_localScale;
            map[st] = t;
            foreach (Component c in src.m_components)
            {
                if (c is Transform) continue;
                Component copy = (Component)createLike(c.GetType());
                copyFields(c, copy);
                if (copy is Animator animator) animator.copyBehaviours((Animator)c);
                copy.m_gameObject = go;
                go.m_components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in st.m_children)
            {
                if (child.gameObject.m_destroyed) continue;
                GameObject cc = copyTree(child.gameObject, map, made);
                cc.transform.m_parent = t;
                t.m_children.Add(cc.transform);
            }
            return go;
        }

        internal static object createLike(Type type)
        {
            try { return Activator.CreateInstance(type, true); }
            catch (MissingMethodException) { return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type); }
        }

        /// <summary>Serialized fields: public ones and [SerializeField] ones, and every field of a stand-in's own type.</summary>
        internal static IEnumerable<FieldInfo> serializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                bool standIn = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly) continue;
                    if (standIn || f.IsPublic || f.IsDefined(typeof(SerializeField), true)) yield return f;
                }
            }
        }

        static void copyFields(object from, object to)
        {
            foreach (FieldInfo f in serializedFields(from.GetType()))
                f.SetValue(to, copyValue(f.GetValue(from), 0));
        }

        static object copyValue(object v, int depth)
        {
            if (v == null || v is Object || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum || depth > 8) return v;
            if (v is Array a)
            {
                Array copy = (Array)a.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(copyValue(copy.GetValue(i), depth + 1), i);
                return copy;
            }
            Type type = v.GetType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (object e in (IList)v) list.Add(copyValue(e, depth + 1));
                return list;
            }
            // Dictionaries are copied entry by entry here. Unity does not serialize them, so a
            // Unity clone gets the value from its field initializer, not the original's entries.
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                var table = (IDictionary)Activator.CreateInstance(type);
                foreach (DictionaryEntry e in (IDictionary)v) table.Add(e.Key, copyValue(e.Value, depth + 1));
                return table;
            }
            if (serializableClass(v))
            {
                object copy = createLike(type);
                // Every field of such a class is copied, private ones included. Unity copies only
                // its public and [SerializeField] fields and leaves the rest at their initial
                // values.
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (!f.IsNotSerialized) f.SetValue(copy, copyValue(f.GetValue(v), depth + 1));
                return copy;
            }
            return v;
        }

        /// <summary>An instance of the game's or a plug-in's own [Serializable] class, which the engine serializes field by field.</summary>
        static bool serializableClass(object v)
        {
            Type type = v.GetType();
            return type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && !(v is Delegate) && type.Namespace != "System" && type.Namespace != "System.Collections";
        }

        static void remapFields(object target, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in serializedFields(target.GetType()))
                f.SetValue(target, remap(f.GetValue(target), map, 0));
        }

        static object remap(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null || depth > 8) return v;
            if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
            if (v is Array a && !a.GetType().GetElementType().IsPrimitive)
            {
                for (int i = 0; i < a.Length; i++) a.SetValue(remap(a.GetValue(i), map, depth + 1), i);
                return a;
            }
            if (v is IList list && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                for (int i = 0; i < list.Count; i++) list[i] = remap(list[i], map, depth + 1);
                return list;
            }
            if (serializableClass(v))
                foreach (FieldInfo f in v.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (!f.IsNotSerialized) f.SetValue(v, remap(f.GetValue(v), map, depth + 1));
            return v;
        }
    }
}
