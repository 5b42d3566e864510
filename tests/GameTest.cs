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
        cleanStart();
    }

    /// <summary>A fresh engine, no saved preferences in the test's data folder, the server reset, Facebook signed out.</summary>
    void cleanStart()
    {
        Application.persistentDataPath = m_dir;
        EngineHost.Reset();
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();
        GameServer.reset();
        FB.signOut();
    }

    public virtual void Dispose()
    {
        cleanStart();
        Application.persistentDataPath = m_savedDataPath;
        Resources.root = m_savedRoot;
        Directory.Delete(m_dir, true);
    }

    /// <summary>What the action prints to standard output, where the engine stand-in logs.</summary>
    protected static string captureLog(Action action)
    {
        var log = new StringWriter();
        TextWriter old = Console.Out;
        Console.SetOut(log);
        try { action(); } finally { Console.SetOut(old); }
        return log.ToString();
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

    /// <summary>A board listener that holds the board unstable while hold is set; asked counts the board's asks to hold it.</summary>
    protected class Holder : BoardListenerAdapter, IBoardUnstabilityClient
    {
        public bool hold;
        public int asked;
        public void chanceToRequestUnstableBoard(IBoardUnstabilityRequester request) { asked++; if (hold) request.requestUnstableBoard(); }
        public void chanceToWithdrawRequestForUnstableBoard(IBoardUnstabilityRequestWithdrawer withdrawReq) { if (!hold) withdrawReq.withdrawRequestForUnstableBoard(); }
    }

    /// <summary>Frames of 0.05 s for the given seconds of game time.</summary>
    protected static void run(float seconds)
    {
        for (float t = 0f; t < seconds; t += 0.05f) EngineHost.Frame(0.05f);
    }

    /// <summary>The level's game mode, which Logic keeps to itself.</summary>
    protected static GameModeMix gameMode()
    {
        return field<GameModeMix>(Logic.inst, "m_gameMode");
    }

    /// <summary>The player's touch on a board cell for one frame, through the given button state (pressed, held or released).</summary>
    protected static void touch(int c, int r, bool[] state)
    {
        Input.mousePosition = PrefabMgr.inst.tk2dCamera.WorldToScreenPoint(LayoutHelper.GetItemWorldPositionFromGrid(new IntCoord(c, r)));
        state[0] = true;
        EngineHost.Frame(0.02f);
        state[0] = false;
    }

    /// <summary>
    /// Writes a 9x9 level of the test's own as levels/level{id} in a temp copy of the game's Resources and
    /// points the engine there. A cell is a colour digit (0: random), '*' a swirl, '#' a cookie, 'A'..'F' a row stripe,
    /// 'a'..'f' a bubble of colour 1..6, 'g' a shot glass of type 1, 'j'..'m' a jam jar of colour 1..4, '@' a random
    /// piece on a collector and '%' a random piece under a lock; the top row drops new pieces. Fields in
    /// more override the defaults (seed 7, colours 1-3, 10 moves, score targets out of reach, no walls).
    /// </summary>
    protected void writeLevel(int id, string[] rows, string more = "")
    {
        string res = ownResources();
        List<string> tiles = new List<string>();
        List<string> cells = new List<string>();
        for (int r = 0; r < 9; r++)
        {
            List<string> row = new List<string>();
            for (int c = 0; c < 9; c++)
            {
                char cell = rows[r][c];
                bool jar = cell >= 'j';
                long bits = jar ? 1L << 38 : cell == 'g' ? 1L << 39 : cell == '*' ? 16384 : cell == '#' ? 524288 : cell == '@' ? 32 | 1 << 15 : cell == '%' ? 32 | 1 << 16 : 32;
                row.Add("\"" + (bits | (r == 0 ? 16 : 0)) + "\"");
                int fx = char.IsUpper(cell) ? 1 : char.IsLetter(cell) ? 3 : 0;
                int color = jar ? cell - 'j' + 1 : fx == 0 ? cell - '0' : char.ToLower(cell) - 'a' + 1;
                if (cell == 'g') cells.Add("\"" + c + "_" + r + "\":{\"39\":[1]}");
                else if (jar) cells.Add("\"" + c + "_" + r + "\":{\"38\":[" + color + "]}");
                else if (cell != '*' && color > 0) cells.Add("\"" + c + "_" + r + "\":{\"5\":[" + color + "," + fx + "]}");
            }
            tiles.Add("[" + string.Join(",", row) + "]");
        }
        File.WriteAllText(Path.Combine(res, "levels", "level" + id + ".txt"), "{\"id\":" + id + ",\"seed\":7,\"numColors\":3,\"colors\":[1,2,3],\"moves\":10,"
            + "\"scoreTargets\":[100000,200000,300000],\"tiles\":[" + string.Join(",", tiles) + "],\"tileData\":{\"5\":[0,0]},"
            + "\"cellData\":{" + string.Join(",", cells) + "},\"walls\":[]" + more + "}");
        Resources.root = res;
    }

    /// <summary>The engine's Resources copied once into the test's temp folder, which the engine then loads from.</summary>
    protected string ownResources()
    {
        string res = Path.Combine(m_dir, "res");
        foreach (string file in Resources.root == res ? new string[0] : Directory.GetFiles(Resources.root, "*", SearchOption.AllDirectories))
        {
            string to = Path.Combine(res, Path.GetRelativePath(Resources.root, file));
            Directory.CreateDirectory(Path.GetDirectoryName(to));
            File.Copy(file, to, true);
        }
        Resources.root = res;
        return res;
    }

    /// <summary>The fields that give a written level four colours, reachable score targets, its seed and moves.</summary>
    protected static string fourColours(int seed, int moves)
    {
        return ",\"seed\":" + seed + ",\"numColors\":4,\"colors\":[1,2,3,4],\"moves\":" + moves + ",\"scoreTargets\":[10,20,30]";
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
