// Stand-in for the game's native utility plugin: alert (printed and kept), app version, screen size of a 1080x1920 phone.
using System;

public class NativeUtilsPlugin {
    // The message of the last Alert (a test reads it).
    public static string lastAlert;

    public static void Alert(string title, string message) {
        lastAlert = message;
        Console.WriteLine("[Alert] " + title + ": " + message);
    }

    public static string GetVersion() {
        return UnityEngine.Application.version;
    }

    public static float GetWidth() {
        return 1080f;
    }

    public static float GetHeight() {
        return 1920f;
    }
}
