// Test helpers: a fresh or restarted scene built by the example's MainScene, driven by host input lines.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Scene
{
    static readonly string prefs = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId + ".json");

    /// <summary>A first start: no saved values.</summary>
    public static string Fresh()
    {
        File.Delete(prefs);
        PlayerPrefs.FilePath = prefs;
        AMR.AMRSDK.NoFill = false;
        return Capture(MainScene.Load);
    }

    /// <summary>Quits (saving) and starts the game again.</summary>
    public static string Restart()
    {
        return Capture(() => { Host.Run("quit"); MainScene.Load(); });
    }

    /// <summary>A returning player (a game played, so the menu opens at load) with the given saved values.</summary>
    public static string Returning(params (string key, int value)[] saved)
    {
        Fresh();
        PlayerPrefs.SetFloat("BestSurviveTime", 12f);
        foreach (var (key, value) in saved) PlayerPrefs.SetInt(key, value);
        return Restart();
    }

    /// <summary>Runs host input lines and returns what the game printed.</summary>
    public static string Run(params string[] lines)
    {
        return Capture(() => { foreach (string line in lines) Host.Run(line); });
    }

    /// <summary>The game comes back after more than a minute in the background (Utils reads the clock): a new session.</summary>
    public static string NewSession()
    {
        Run("pause");
        typeof(Utils).GetField("pauseTime", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(Utils.instance, DateTime.Now.AddSeconds(-61));
        return Run("resume");
    }

    static string Capture(Action action)
    {
        TextWriter console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try { action(); }
        finally { Console.SetOut(console); }
        return output.ToString();
    }
}
