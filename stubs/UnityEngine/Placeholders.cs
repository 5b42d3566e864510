// Stand-in for the Unity engine (UnityEngine): blank stand-ins for prefab content that nobody drew.
using System;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// A placeholder GameObject asked for a component it lacks adds a blank one, asked for a child by
    /// path adds a blank child, and a component added to it gets its unset serialized fields of a
    /// Component or GameObject type filled with blank children carrying that type.
    /// </summary>
    static class Placeholders
    {
        const int MaxDepth = 4;

        internal static bool canMake(Type type)
        {
            return typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && type != typeof(Transform) && !type.ContainsGenericParameters;
        }

        internal static Type typeNamed(string name)
        {
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type t;
                try { t = a.GetType(name, false); } catch (Exception) { continue; }
                if (t != null) return t;
            }
            return null;
        }

        internal static GameObject child(GameObject parent, string name)
        {
            var go = new GameObject(name, !parent.m_asset);
            go.m_asset = parent.m_asset;
            go.m_placeholder = true;
            go.transform.m_parent = parent.transform;
            parent.transform.m_children.Add(go.transform);
            if (!go.m_asset && go.activeInHierarchy) go.wake();
            return go;
        }

        static int depth(GameObject go)
        {
            int d = 0;
            for (Transform t = go.transform.m_parent; t != null && t.gameObject.m_placeholder; t = t.m_parent) d++;
            return d;
        }

        internal static void fill(Component c, GameObject owner)
        {
            if (depth(owner) >= MaxDepth) return;
            foreach (FieldInfo f in Cloner.serializedFields(c.GetType()))
            {
                if (f.DeclaringType.Assembly == typeof(Object).Assembly) continue;
                if (!Object.isNull(f.GetValue(c) as Object)) continue;
                if (f.FieldType == typeof(GameObject))
                    f.SetValue(c, child(owner, f.Name));
                else if (f.FieldType == typeof(Transform))
                    f.SetValue(c, child(owner, f.Name).transform);
                else if (canMake(f.FieldType))
                    f.SetValue(c, child(owner, f.Name).AddComponent(f.FieldType));
                else if (f.FieldType.IsArray && f.GetValue(c) == null)
                    f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(System.Collections.Generic.List<>) && f.GetValue(c) == null)
                    f.SetValue(c, Activator.CreateInstance(f.FieldType));
            }
        }
    }
}
