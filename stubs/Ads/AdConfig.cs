// Stand-in for the AdSwitcher ad SDK: AdConfig, the ad network a callback reports.
public class AdConfig {
    public string AdName { get; set; }
    public string ClassName { get; set; }

    internal static AdConfig StandIn() {
        return new AdConfig { AdName = "StandIn", ClassName = "StandInAd" };
    }
}
