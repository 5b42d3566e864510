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
        EngineHost.Reset();
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();
        GameServer.reset();
        FB.signOut();
        Directory.CreateDirectory(m_dir);
        Application.persistentDataPath = m_dir;
    }

    public virtual void Dispose()
    {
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

    /// <summary>
    /// A level of the test's own in a copy of the game's Resources: nine rows of nine cells, 1-4 a fruit
    /// of that colour, a-d a jam jar of colour 1-4; spawners on the top row; extra adds JSON fields.
    /// </summary>
    protected void writeLevel(int id, int moves, string[] rows, string extra = "")
    {
        string res = Path.Combine(m_dir, "res");
        foreach (string file in Resources.root == res ? new string[0] : Directory.GetFiles(Resources.root, "*", SearchOption.AllDirectories))
        {
            string to = Path.Combine(res, Path.GetRelativePath(Resources.root, file));
            Directory.CreateDirectory(Path.GetDirectoryName(to));
            File.Copy(file, to, true);
        }
        var tiles = rows.Select((row, r) => "[" + string.Join(",", row.Select(ch => ch >= 'a' ? "\"274877906944\"" : r == 0 ? "\"48\"" : "\"32\"")) + "]");
        var cells = rows.SelectMany((row, r) => row.Select((ch, c) => "\"" + c + "_" + r + "\":" + (ch >= 'a' ? "{\"38\":[" + (ch - 'a' + 1) + "]}" : "{\"5\":[" + ch + ",0]}")));
        File.WriteAllText(Path.Combine(res, "levels", "level" + id + ".txt"), "{\"id\":" + id + ",\"seed\":" + id + ",\"numColors\":4,\"colors\":[1,2,3,4],\"moves\":" + moves
            + ",\"scoreTargets\":[10,20,30],\"tiles\":[" + string.Join(",", tiles) + "],\"tileData\":{\"5\":[0,0]},\"cellData\":{" + string.Join(",", cells) + "}" + extra + "}");
        Resources.root = res;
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
