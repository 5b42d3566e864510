using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// What every test starts from: a fresh engine, no saved preferences, the stand-in server reset,
/// Facebook signed out and an empty temp folder as the device's data folder; all undone in Dispose.
/// </summary>
public abstract class GameTest : IDisposable
{
    readonly string m_savedDataPath = Application.persistentDataPath;
    readonly string m_savedRoot = Resources.root;
    protected readonly string m_dir = Path.Combine(Path.GetTempPath(), "test-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Directory.CreateDirectory(m_dir);
        Application.persistentDataPath = m_dir;
        EngineHost.Reset();
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();
        GameServer.reset();
        FB.signOut();
    }

    public virtual void Dispose()
    {
        Application.persistentDataPath = m_dir;
        EngineHost.Reset();
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();
        GameServer.reset();
        FB.signOut();
        Application.persistentDataPath = m_savedDataPath;
        Resources.root = m_savedRoot;
        Directory.Delete(m_dir, true);
    }

    /// <summary>The analytics records queued on disk, or only those of the named event.</summary>
    protected static List<BIEventData> queued(string name = null)
    {
        string text = FileTool.ReadFile(WELVINOFacade.queuePath) ?? string.Empty;
        return text.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries).Select(line =>
        {
            var record = new BIEventData();
            record.deserializeFromJsonString(line.Trim());
            return record;
        }).Where(r => name == null || (string)r.getProperty("event") == name).ToList();
    }

    static FieldInfo fieldInfo(object target, string name)
    {
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
            if (f != null) return f;
        }
        throw new ArgumentException(name);
    }

    /// <summary>Reads a field, private or public, declared by the object's class or a base class.</summary>
    protected static T field<T>(object target, string name)
    {
        return (T)fieldInfo(target, name).GetValue(target);
    }

    /// <summary>Sets a serialized field as the prefab asset would hold it (a field of a nested struct by "a.b").</summary>
    protected static void setField(object target, string path, object value)
    {
        string[] parts = path.Split(new[] { '.' }, 2);
        FieldInfo f = fieldInfo(target, parts[0]);
        if (parts.Length == 1) { f.SetValue(target, value); return; }
        object inner = f.GetValue(target);
        setField(inner, parts[1], value);
        f.SetValue(target, inner);
    }
}
