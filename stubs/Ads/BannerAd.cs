// Stand-in for the AdSwitcher ad SDK: banner size, alignment and margin.
public enum BannerAdSize {
    Size_320x50,
    Size_300x250
}

public enum BannerAdAlign {
    TopLeft,
    BottomCenter
}

public struct BannerAdMargin {
    public float Top;
    public float Left;

    public static BannerAdMargin Zero {
        get { return new BannerAdMargin(); }
    }

    public override string ToString() {
        return "Top=" + Top + " Left=" + Left;
    }
}
