using System;
using UnityEngine;

/// <summary>
/// The host's part: starts the stand-in engine, adds the game's start component to a GameObject,
/// steps frames for a few seconds of game time, quits and exits.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        float seconds = args.Length > 0 ? float.Parse(args[0], System.Globalization.CultureInfo.InvariantCulture) : 3f;
        return Run(seconds, 1f / 30f);
    }

    public static int Run(float seconds, float deltaTime)
    {
        EngineHost.Reset();
        var root = new GameObject("AppManager");
        root.AddComponent<AppManager>();
        while (Time.time < seconds - 1e-5f)
        {
            EngineHost.Frame(deltaTime);
            if (Time.frameCount % 30 == 0) Console.WriteLine("frame " + Time.frameCount + ", game time " + Time.time.ToString("F2") + "s");
        }
        EngineHost.Quit();
        Console.WriteLine("ran " + Time.frameCount + " frames");
        return 0;
    }
}
