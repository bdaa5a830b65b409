// Stand-in for the AdSwitcher ad SDK: a banner that prints what it is asked and counts its shows.
using System;

public class AdSwitcherBannerView {
    // How often any banner showed (a test reads it).
    public static int shownCount;

    private readonly string category;
    private Action<AdConfig, bool> onReceived;
    private Action<AdConfig> onShown;

    public AdSwitcherBannerView(AdSwitcherConfigLoader configLoader, string category, BannerAdSize adSize, BannerAdAlign adAlign, BannerAdMargin adMargin, bool testMode) {
        this.category = category;
        Console.WriteLine("[Ad] banner " + category + " " + adSize + " " + adAlign + " " + adMargin);
    }

    public void Load(bool autoShow) {
        Console.WriteLine("[Ad] banner " + category + " load" + (autoShow ? " (auto show)" : ""));
        if (onReceived != null) onReceived(AdConfig.StandIn(), true);
        if (autoShow) Show();
    }

    public void Show() {
        shownCount++;
        Console.WriteLine("[Ad] banner " + category + " show");
        if (onShown != null) onShown(AdConfig.StandIn());
    }

    public void Hide() {
        Console.WriteLine("[Ad] banner " + category + " hide");
    }

    public void SetPosition(BannerAdAlign adAlign, BannerAdMargin adMargin) {
        Console.WriteLine("[Ad] banner " + category + " position " + adAlign + " " + adMargin);
    }

    public void SetAdReceivedHandler(Action<AdConfig, bool> handler) {
        onReceived = handler;
    }

    public void SetAdShownHandler(Action<AdConfig> handler) {
        onShown = handler;
    }

    // Nobody clicks a stand-in banner: the handler is never called.
    public void SetAdClickedHandler(Action<AdConfig> handler) {
    }
}
