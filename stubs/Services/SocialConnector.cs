// Stand-in for the SocialConnector share plugin: prints the text it is asked to share and keeps it.
using System;

public class SocialConnector {
    // The text of the last Share (a test reads it).
    public static string lastText;

    public static void Share(string text, string url = null, string textureUrl = null) {
        lastText = text;
        Console.WriteLine("[Share] " + text + (string.IsNullOrEmpty(url) ? "" : " " + url) + (string.IsNullOrEmpty(textureUrl) ? "" : " image " + textureUrl));
    }
}
