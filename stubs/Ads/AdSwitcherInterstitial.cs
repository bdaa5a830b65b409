// Stand-in for the AdSwitcher ad SDK: an interstitial/video that "shows" at once, then reports closed (watched unless a test says not).
using System;

public class AdSwitcherInterstitial {
    // Only a test sets this to false: the next shows report "not watched".
    public static bool watched = true;
    // How often any interstitial/video showed (a test reads it).
    public static int shownCount;

    private readonly string category;
    private Action<AdConfig, bool> onLoaded;
    private Action<AdConfig> onShown;
    private Action<AdConfig, bool, bool> onClosed;

    public AdSwitcherInterstitial(AdSwitcherConfigLoader configLoader, string category, bool testMode) {
        this.category = category;
        Console.WriteLine("[Ad] interstitial " + category);
    }

    public void Show() {
        var config = AdConfig.StandIn();
        if (onLoaded != null) onLoaded(config, true);
        shownCount++;
        Console.WriteLine("[Ad] interstitial " + category + " show");
        if (onShown != null) onShown(config);
        var w = watched;
        Console.WriteLine("[Ad] interstitial " + category + " closed, watched=" + w);
        if (onClosed != null) onClosed(config, w, false);
    }

    public void SetAdLoadedHandler(Action<AdConfig, bool> handler) {
        onLoaded = handler;
    }

    public void SetAdShownHandler(Action<AdConfig> handler) {
        onShown = handler;
    }

    public void SetAdClosedHandler(Action<AdConfig, bool, bool> handler) {
        onClosed = handler;
    }

    // Nobody clicks a stand-in ad: the handler is never called.
    public void SetAdClickedHandler(Action<AdConfig> handler) {
    }
}
