// Stand-in for the AdSwitcher ad SDK: the config loader (no config is fetched; it prints the URL it was given).
using System;

public class AdSwitcherConfigLoader {
    private static readonly AdSwitcherConfigLoader instance = new AdSwitcherConfigLoader();

    public static AdSwitcherConfigLoader Instance {
        get { return instance; }
    }

    public void StartLoad(string url) {
        Console.WriteLine("[Ad] config load " + url);
    }
}
