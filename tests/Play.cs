using System;
using System.IO;
using System.Reflection;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game through the example's scenes, as the example program does, and reads what it prints.
static class Play
{
    public static string Prefs;

    // A first start on fresh prefs (or on the given prefs file, as after a restart).
    // Returns what the start printed.
    public static string Boot(string lang = "en", string version = "1.0.0", string prefs = null)
    {
        Prefs = prefs ?? Path.GetTempFileName();
        if (prefs == null) File.Delete(Prefs);
        LevelController.isAutoGotoStage = false;
        // A new process: the language is read again.
        typeof(Belravio.Singleton<LocalizationManager>).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        return Capture(() => Scenes.Boot(lang, version, Prefs));
    }

    // Runs the typed commands and returns everything printed meanwhile.
    public static string Run(params string[] commands)
    {
        return Capture(() => { foreach (var c in commands) Touch.Command(c); });
    }

    public static string Capture(Action action)
    {
        var output = new StringWriter();
        var console = Console.Out;
        Console.SetOut(output);
        try { action(); }
        finally { Console.SetOut(console); }
        return output.ToString();
    }
}
