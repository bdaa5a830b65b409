using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

// Store, recommended apps, reviews, share, rankings and achievements, as a player reaches them from the title.
public class ServiceTests : IDisposable
{
    const string Failed = "The purchase failed. Please try again.";

    public ServiceTests() { NativeUtilsPlugin.lastAlert = null; }

    public void Dispose() { UnityPurchasing.paid = false; UnityPurchasing.forgedReceipt = null; }

    static string Text(string path) { return GameObject.Find(path).GetComponent<Text>().text; }

    static void Title()
    {
        Play.Boot();
        Play.Run("wait 2", "tap LoginBonusClose");
    }

    static void PlayStage1() { Play.Run("tap Start", "tap Level1", "tap 1", "wait 3", "drag 0,1 right", "wait 10"); }

    [Fact]
    public void StoreShowsPricesAndAnUnpaidBuyEndsInTheFailureAlert()
    {
        Title();
        int hints = SaveController.player.hintNum;
        Play.Run("tap Store");
        Assert.Equal("$1.99", Text("StoreCanvas/BuyHint55/Price"));
        Assert.Equal("$0.99", Text("StoreCanvas/BuyRemoveAd/Price"));
        Play.Run("tap StoreCanvas/BuyHint10");
        Assert.Equal(Failed, NativeUtilsPlugin.lastAlert);
        Assert.Equal(hints, SaveController.player.hintNum);
        Assert.Contains("[IAP] restore transactions", Play.Run("tap StoreCanvas/Restore"));
        Assert.Null(GameObject.Find("StoreCanvas/Loading"));
        Play.Run("tap StoreCanvas/Close");
        Assert.Null(GameObject.Find("StoreCanvas"));
    }

    [Fact]
    public void PaidHintsAreGrantedAndAForgedReceiptGrantsNothing()
    {
        Title();
        int hints = SaveController.player.hintNum;
        UnityPurchasing.paid = true;
        Play.Run("tap Store", "tap StoreCanvas/BuyHint55");
        Assert.Equal(hints + 55, SaveController.player.hintNum);
        Assert.Null(NativeUtilsPlugin.lastAlert);
        UnityPurchasing.forgedReceipt = "{\"Store\":\"StandInStore\",\"TransactionID\":\"forged\",\"ProductID\":\"com.taldanor.roll.hint110\"}";
        Assert.Contains("[IAP] receipt refused", Play.Run("tap StoreCanvas/BuyHint110"));
        Assert.Equal(Failed, NativeUtilsPlugin.lastAlert);
        Assert.Equal(hints + 55, SaveController.player.hintNum);
    }

    [Fact]
    public void RemoveAdStopsBannersAndInterstitialsButTheirClosedHandlerStillRuns()
    {
        Title();
        UnityPurchasing.paid = true;
        Play.Run("tap Store", "tap StoreCanvas/BuyRemoveAd", "tap StoreCanvas/Close");
        Assert.True(SaveController.player.isRemoveAd);
        int banners = AdSwitcherBannerView.shownCount, interstitials = AdSwitcherInterstitial.shownCount;
        PlayStage1();
        Play.Run("tap ClearDialog/HomeButton", "wait 3");
        Assert.NotNull(GameObject.Find("Canvas/Title/Start"));
        Assert.Equal(banners, AdSwitcherBannerView.shownCount);
        Assert.Equal(interstitials, AdSwitcherInterstitial.shownCount);
    }

    [Fact]
    public void ALockedLevelBoughtInTheLockDialogOpensWithItsUnlockAnimation()
    {
        Title();
        Play.Run("tap Start", "tap Level2");
        Assert.Equal("$0.99", Text("LockDialog/BuyButton/PriceText"));
        UnityPurchasing.paid = true;
        Play.Run("tap LockDialog/BuyButton");
        Assert.True(SaveController.player.levelOpen[1]);
        Assert.Null(GameObject.Find("LockDialog"));
        var level2 = GameObject.Find("Level2").transform;
        Assert.True(level2.Find("locked").gameObject.activeSelf);
        Play.Run("wait 2");
        Assert.False(level2.Find("locked").gameObject.activeSelf);
        Assert.Equal("0/300", level2.Find("progress/Text").GetComponent<Text>().text);
        Play.Run("tap Level2");
        Assert.NotNull(GameObject.Find("Canvas/Stage"));
    }

    [Fact]
    public void ClosingTheStoreOpenedFromTheHintButtonRefreshesTheHintCount()
    {
        Title();
        SaveController.player.hintNum = 0;
        Play.Run("tap Start", "tap Level1", "tap 1", "wait 3", "tap HintButton");
        Assert.Equal("+", Text("HintButton/HintNum"));
        UnityPurchasing.paid = true;
        Play.Run("tap StoreCanvas/BuyHint10", "tap StoreCanvas/Close");
        Assert.Null(GameObject.Find("StoreCanvas"));
        Assert.Equal("10", Text("HintButton/HintNum"));
    }

    [Fact]
    public void RecommendedAppsListTheServedAppsAndTheirCloseGivesAFreeHintOnceInTwoDays()
    {
        using (var web = new WebRoot())
        {
            Title();
            int hints = SaveController.player.hintNum;
            Play.Run("tap RecommendApps", "wait 1");
            var rows = GameObject.Find("RecommendAppsCanvas/ScrollView/Content").transform.Cast<Transform>().ToList();
            Assert.Equal(new[] { "Pipes", "Numbers" }, rows.Select(r => r.Find("Title").GetComponent<Text>().text));
            Assert.Equal("Connect the pipes", rows[0].Find("SubTitle").GetComponent<Text>().text);
            Assert.Equal("texture 2x2", rows[0].Find("Icon").GetComponent<Image>().sprite.name);
            Assert.Contains("[OpenURL] https://play.google.com/store/apps/details?id=com.example.pipes",
                Play.Run("tap RecommendAppsCanvas/ScrollView/Content/RecommendAppRow"));
            Play.Run("tap RecommendAppsCanvas/Close");
            Assert.Null(GameObject.Find("RecommendAppsCanvas"));
            Assert.NotNull(GameObject.Find("NiceCheckDialog"));
            Assert.Equal(hints + 1, SaveController.player.hintNum);
            Play.Run("tap NiceCheckClose", "tap RecommendApps", "wait 1", "tap RecommendAppsCanvas/Close");
            Assert.Null(GameObject.Find("NiceCheckDialog"));
            Assert.Equal(hints + 1, SaveController.player.hintNum);

            // A Japanese phone (its own process: the language is read once per run) shows the Japanese subtitles.
            var ja = web.Example("--lang ja", "wait 2", "tap RecommendApps", "wait 1", "show RecommendAppsCanvas");
            Assert.Contains("RecommendAppRow/SubTitle: 水道管をつなぐパズル", ja);
            Assert.DoesNotContain("Title: Roll", ja);
        }
    }

    [Fact]
    public void TheLevel2ReviewOpensLevel2()
    {
        Title();
        Play.Run("tap Start", "tap Level2", "tap LockDialog/ReviewButton");
        var output = Play.Run("tap Level2Review");
        Assert.Contains("[OpenURL] https://play.google.com/store/apps/details?id=com.taldanor.roll", output);
        Assert.True(SaveController.player.levelOpen[1]);
        Play.Run("tap Level2");
        Assert.Null(GameObject.Find("LockDialog"));
        Assert.NotNull(GameObject.Find("Canvas/Stage"));
    }

    [Fact]
    public void TheUpdateDialogReviewOpensTheStorePageAndSavesIsReview()
    {
        Title();
        SaveController.Save();
        Play.Boot(version: "1.1.0", prefs: Play.Prefs);
        Assert.Contains("[OpenURL] https://play.google.com/store/apps/details?id=com.taldanor.roll", Play.Run("tap UpdateReview"));
        Play.Boot(version: "1.1.0", prefs: Play.Prefs);
        Assert.True(SaveController.player.isReview);
    }

    [Fact]
    public void ShareFromTheTitleSendsTheLocalizedTextWithItsLinks()
    {
        Title();
        Play.Run("tap Share");
        Assert.StartsWith("Roll, the slide puzzle", SocialConnector.lastText);
        Assert.EndsWith("#Roll http://share.example/app https://social.example/status/1/photo/1", SocialConnector.lastText);
    }

    [Fact]
    public void RankingsAndAchievementsAreShownAndAClearReportsScoreAndProgressOnce()
    {
        PlayGamesPlatform.reportedScores.Clear();
        PlayGamesPlatform.reportedProgress.Clear();
        Play.Boot();
        Assert.True(Social.localUser.authenticated);
        Assert.Contains("[PlayGames] show leaderboard UI", Play.Run("wait 2", "tap Ranking"));
        Assert.Contains("[PlayGames] show achievements UI", Play.Run("tap Achievement"));
        PlayStage1();
        Assert.Equal(3, PlayGamesPlatform.reportedScores.Single().score);
        Assert.Contains(("achievement_clear_lv1_first_stage", 100.0), PlayGamesPlatform.reportedProgress);
        Assert.Contains(("achievement_clear_lv1_10_stages", 10.0), PlayGamesPlatform.reportedProgress);
        Assert.True(SaveController.player.achievements["achievement_clear_lv1_first_stage"]);
        PlayGamesPlatform.reportedProgress.Clear();
        Play.Run("tap ReplayButton", "wait 3", "drag 0,1 right", "wait 10");
        Assert.Single(PlayGamesPlatform.reportedScores);
        Assert.DoesNotContain(PlayGamesPlatform.reportedProgress, p => p.achievement == "achievement_clear_lv1_first_stage");
        Assert.Contains(("achievement_clear_lv1_10_stages", 10.0), PlayGamesPlatform.reportedProgress);
    }

    // The recommend-apps server (stubs/webroot) on a free port, and the example program as its own process.
    sealed class WebRoot : IDisposable
    {
        readonly Process server;

        public WebRoot()
        {
            var dir = AppContext.BaseDirectory;
            while (!Directory.Exists(Path.Combine(dir, "stubs", "webroot"))) dir = Path.GetDirectoryName(dir);
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            server = Start("python3", "-m http.server " + port + " --bind 127.0.0.1 --directory \"" + Path.Combine(dir, "stubs", "webroot") + "\"");
            for (int i = 0; i < 100 && !Listening(port); i++) Thread.Sleep(100);
            System.Environment.SetEnvironmentVariable("ROLL_WEB_HOST", "127.0.0.1:" + port);
        }

        static bool Listening(int port)
        {
            try { using (new TcpClient("127.0.0.1", port)) return true; } catch (SocketException) { return false; }
        }

        static Process Start(string file, string args)
        {
            var p = Process.Start(new ProcessStartInfo(file, args) { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true });
            p.ErrorDataReceived += (s, e) => { };
            p.BeginErrorReadLine();
            return p;
        }

        public string Example(string settings, params string[] commands)
        {
            var prefs = Path.GetTempFileName();
            File.Delete(prefs);
            var p = Start("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Example.dll") + "\" " + settings + " --prefs \"" + prefs + "\"");
            p.StandardInput.Write(string.Join("\n", commands) + "\n");
            p.StandardInput.Close();
            var output = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            File.Delete(prefs);
            return output;
        }

        public void Dispose()
        {
            System.Environment.SetEnvironmentVariable("ROLL_WEB_HOST", null);
            server.Kill();
            server.WaitForExit();
        }
    }
}
