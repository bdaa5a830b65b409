using System;
using UnityEngine;


public class AdSwitcher {
  private const bool testMode = false;

  public static bool canShowInterstitial = false;

  public static AdSwitcherBannerViewWrapper Banner;

  public static AdSwitcherBannerViewWrapper Rectangle;

  public static AdSwitcherInterstitial VideoHint;

  public static AdSwitcherInterstitialWrapper InterstitialTop;

  public static AdSwitcherInterstitialWrapper InterstitialTopReturn;

  public static AdSwitcherInterstitialWrapper InterstitialNext;

  public static AdSwitcherInterstitialWrapper InterstitialRestart;

  private static string jsonUrl {
    get {
      return "https://ads.example/adswitcher/com.example.roll/android/v2/adswitcher.json";
    }
  }

  static AdSwitcher() {
    Banner = new AdSwitcherBannerViewWrapper(AdSwitcherConfigLoader.Instance, "banner",
      BannerAdSize.Size_320x50, BannerAdAlign.BottomCenter, BannerAdMargin.Zero, testMode);
    Rectangle = new AdSwitcherBannerViewWrapper(AdSwitcherConfigLoader.Instance, "rectangle_clear",
      BannerAdSize.Size_300x250, BannerAdAlign.TopLeft, new BannerAdMargin {
        Top = NativeUtilsPlugin.GetHeight() * 21f /40f,
        Left = (NativeUtilsPlugin.GetWidth() - 300f) * 0.5f
        }, testMode);
    VideoHint = new AdSwitcherInterstitial(AdSwitcherConfigLoader.Instance, "video_hint", testMode);
    InterstitialTop = new AdSwitcherInterstitialWrapper(AdSwitcherConfigLoader.Instance, "interstitial_top", testMode);
    InterstitialTopReturn = new AdSwitcherInterstitialWrapper(AdSwitcherConfigLoader.Instance, "interstitial_top_return", testMode);
    InterstitialNext = new AdSwitcherInterstitialWrapper(AdSwitcherConfigLoader.Instance, "interstitial_next", testMode);
    InterstitialRestart = new AdSwitcherInterstitialWrapper(AdSwitcherConfigLoader.Instance, "interstitial_restart", testMode);
    AdSwitcherConfigLoader.Instance.StartLoad(jsonUrl);
  }

  public class AdSwitcherBannerViewWrapper {
    private AdSwitcherBannerView bannerView;

    public AdSwitcherBannerViewWrapper(AdSwitcherConfigLoader configLoader, String category, BannerAdSize adSize, BannerAdAlign adAlign, BannerAdMargin adMargin = new BannerAdMargin(), Boolean testMode = false) {
      bannerView = new AdSwitcherBannerView(configLoader, category, adSize, adAlign, adMargin, testMode);
    }

    public void Load(Boolean autoShow = false) {
      if(SaveController.player.isRemoveAd){
        return;
      }
      bannerView.Load(autoShow);
    }

    public void Show() {
      if(SaveController.player.isRemoveAd){
        return;
      }
      bannerView.Show();
    }

    public void Hide() {
      bannerView.Hide();
    }

    public void SetAdReceivedHandler(Action<AdConfig, Boolean> handler) {
      bannerView.SetAdReceivedHandler(handler);
    }

    public void SetAdShownHandler(Action<AdConfig> handler) {
      bannerView.SetAdShownHandler(handler);
    }

    public void SetAdClickedHandler(Action<AdConfig> handler) {
      bannerView.SetAdClickedHandler(handler);
    }

    public void SetPosition(BannerAdAlign adAlign, BannerAdMargin adMargin) {
      bannerView.SetPosition(adAlign, adMargin);
    }
  }

  public class AdSwitcherInterstitialWrapper {
    private AdSwitcherInterstitial interstitial;
    private Action<AdConfig, Boolean, Boolean> onClosedHandler;
    public AdSwitcherInterstitialWrapper(AdSwitcherConfigLoader configLoader, String category, Boolean testMode = false) {
      interstitial = new AdSwitcherInterstitial(configLoader, category, testMode);
    }

    public void Show() {
      if(SaveController.player.isRemoveAd){
        if(onClosedHandler != null) {
          onClosedHandler(new AdConfig{AdName = string.Empty, ClassName = string.Empty}, false, false);
        }
        return;
      }
      interstitial.Show();
    }

    public void SetAdLoadedHandler(Action<AdConfig, Boolean> handler) {
      interstitial.SetAdLoadedHandler(handler);
    }

    public void SetAdShownHandler(Action<AdConfig> handler) {
      interstitial.SetAdShownHandler(handler);
    }

    public void SetAdClosedHandler(Action<AdConfig, Boolean, Boolean> handler) {
      onClosedHandler = handler;
      interstitial.SetAdClosedHandler(handler);
    }

    public void SetAdClickedHandler(Action<AdConfig> handler) {
      interstitial.SetAdClickedHandler(handler);
    }
  }
}
