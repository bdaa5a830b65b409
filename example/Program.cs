// The example program: plays Unity's part for Roll. It builds the scenes and prefabs in code, starts the game
// and turns typed commands into touches. Settings: --lang en|ja|zh_TW, --version X, --prefs FILE.
using System;

static class Program
{
    static void Main(string[] args)
    {
        string lang = "en", version = "1.0.0", prefs = "roll.prefs";
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--lang") lang = args[i + 1];
            else if (args[i] == "--version") version = args[i + 1];
            else if (args[i] == "--prefs") prefs = args[i + 1];
        }
        Scenes.Boot(lang, version, prefs);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length == 0) continue;
            Console.WriteLine("> " + line);
            Touch.Command(line);
        }
    }
}
