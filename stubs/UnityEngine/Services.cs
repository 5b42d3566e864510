// Stand-in for the Unity engine (UnityEngine): time, randomness, the log, saved preferences, the device and the screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    /// <summary>Game time, advanced only by EngineHost.Frame.</summary>
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }
        public static float timeScale = 1f;

        internal static void advance(float dt)
        {
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            realtimeSinceStartup += dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
            frameCount++;
        }

        internal static void reset()
        {
            time = deltaTime = unscaledTime = unscaledDeltaTime = realtimeSinceStartup = 0f;
            frameCount = 0;
            timeScale = 1f;
        }
    }

    public static class Random
    {
        const int StartSeed = 12345;
        static System.Random s_random = new System.Random(StartSeed);

        public static void InitState(int seed) { s_random = new System.Random(seed); }

        /// <summary>Starts the draws afresh, as a new start of the engine does.</summary>
        internal static void reset() { s_random = new System.Random(StartSeed); }

        /// <summary>Leaves out the maximum.</summary>
        public static int Range(int min, int max) { return max <= min ? min : s_random.Next(min, max); }
    }

    /// <summary>Writes the game's log to standard output.</summary>
    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        public static void LogException(Exception exception) { Console.WriteLine("Exception: " + exception); }
    }

    /// <summary>Preferences kept in PlayerPrefs.txt under Application.persistentDataPath: Save writes the file, the first use after the start, EngineHost.Reset or a change of the data folder reads it.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> s_values = new Dictionary<string, object>();
        static string s_loadedFrom;

        static string filePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        static Dictionary<string, object> values
        {
            get
            {
                if (filePath != s_loadedFrom) { s_loadedFrom = filePath; s_values = load(filePath); }
                return s_values;
            }
        }

        /// <summary>One line a key: i or s for the type, then the key and the value, escaped.</summary>
        static Dictionary<string, object> load(string path)
        {
            var loaded = new Dictionary<string, object>();
            if (!File.Exists(path)) return loaded;
            foreach (string line in File.ReadAllLines(path))
            {
                string[] parts = line.Split(' ');
                string text = Uri.UnescapeDataString(parts[2]);
                loaded[Uri.UnescapeDataString(parts[1])] = parts[0] == "i" ? int.Parse(text, CultureInfo.InvariantCulture) : (object)text;
            }
            return loaded;
        }

        public static void SetInt(string key, int value) { values[key] = value; }
        public static void SetString(string key, string value) { values[key] = value; }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { return values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static string GetString(string key) { return GetString(key, string.Empty); }
        public static string GetString(string key, string defaultValue) { return values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static void DeleteAll() { values.Clear(); }

        public static void Save()
        {
            var lines = new List<string>();
            foreach (KeyValuePair<string, object> p in values)
                lines.Add((p.Value is int ? "i " : "s ") + Uri.EscapeDataString(p.Key) + " " + Uri.EscapeDataString(Convert.ToString(p.Value, CultureInfo.InvariantCulture)));
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(filePath, lines);
        }

        /// <summary>What was not saved is gone: the next use reads the file again.</summary>
        internal static void restoreSaved() { s_loadedFrom = null; }
    }

    public enum SystemLanguage { Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown }

    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

    /// <summary>The device the game runs on; a host may set what it reports.</summary>
    public static class Application
    {
        public static string persistentDataPath = Path.Combine(Path.GetTempPath(), "game-persistent");
        public static SystemLanguage systemLanguage = SystemLanguage.English;
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static int targetFrameRate = -1;

        /// <summary>Writes the blank screen (nothing is drawn) to the file, in Texture2D's format.</summary>
        public static void CaptureScreenshot(string filename)
        {
            File.WriteAllBytes(filename, new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false).EncodeToPNG());
        }
    }

    public static class Screen
    {
        public static int width = 720;
        public static int height = 1280;
    }

    /// <summary>Input as a host sets it.</summary>
    public static class Input
    {
        public static bool[] mouseButtonDown = new bool[3];
        public static bool[] mouseButton = new bool[3];
        public static bool[] mouseButtonUp = new bool[3];
        public static Vector3 mousePosition;

        public static bool GetMouseButtonDown(int button) { return mouseButtonDown[button]; }
        public static bool GetMouseButton(int button) { return mouseButton[button]; }
        public static bool GetMouseButtonUp(int button) { return mouseButtonUp[button]; }
    }

    public static class SystemInfo
    {
        /// <summary>The same for every run on one machine.</summary>
        public static string deviceUniqueIdentifier = stableId(Environment.MachineName);

        static string stableId(string seed)
        {
            uint h = 2166136261;
            foreach (char c in seed) h = (h ^ c) * 16777619;
            return h.ToString("x8");
        }
    }
}
