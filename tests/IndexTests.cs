using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The start, the title, level select and stage select, as a player reaches them from the Splash scene.
public class IndexTests
{
    static string Text(string path) { return GameObject.Find(path).GetComponent<Text>().text; }
    static Sprite Sprite(string path) { return GameObject.Find(path).GetComponent<Image>().sprite; }

    static void Restart(string version = "1.0.0")
    {
        SaveController.Save();
        Play.Boot(version: version, prefs: Play.Prefs);
    }

    [Fact]
    public void FirstStartLoadsTheSaveAndShowsTheTitleWithTheFirstLoginBonus()
    {
        var output = Play.Boot();
        Assert.True(IAPManager.Instance.IsInitialized());
        Assert.Contains("[OneSignal] end init", output);
        Assert.Contains("[AppsFlyer] trackAppLaunch", output);
        Assert.Contains("[Ad] banner banner load", output);
        Assert.Contains("[Ad] banner rectangle_clear load", output);
        Assert.Contains("[GA] screen Top", output);
        Assert.NotNull(GameObject.Find("Canvas/Title/Start"));
        Assert.Equal("1.0.0", SaveController.player.appVersion);
        Assert.Equal(10, SaveController.player.hintNum);
        Assert.Equal("Today", Text("Day1/DayText"));
        Assert.Equal("Tomorrow", Text("Day2/DayText"));
        Assert.Equal("Day 3", Text("Day3/DayText"));
        Play.Run("wait 2");
        Assert.NotNull(GameObject.Find("LoginBonusClose"));
        Assert.Equal(20, SaveController.player.hintNum);
        Play.Run("tap LoginBonusClose");
        Assert.Null(GameObject.Find("LoginBonusDialog"));
    }

    [Fact]
    public void SaveOutlivesARestartAndTheOldPlainSaveIsMergedIn()
    {
        Play.Boot();
        SaveController.player.stars[0] = 3;
        SaveController.player.stars[1] = 1;
        var old = new SaveController.Player { isReview = true };
        old.levelOpen[4] = true;
        old.stars[0] = 2;
        old.stars[1] = 2;
        PlayerPrefs.SetString("player", LitJson.JsonMapper.ToJson(old));
        Restart();
        Assert.True(SaveController.player.isReview);
        Assert.True(SaveController.player.levelOpen[4]);
        Assert.False(SaveController.player.levelOpen[3]);
        Assert.Equal(new[] { 3, 2, -1 }, SaveController.player.stars.Take(3));
        Assert.Equal(10, SaveController.player.hintNum);
    }

    [Fact]
    public void LoginBonusIsGivenOnceADayUpToSevenDays()
    {
        Play.Boot();
        Play.Run("wait 2");
        Restart();
        Assert.Equal(20, SaveController.player.hintNum);
        Assert.Null(GameObject.Find("LoginBonusDialog"));
        SaveController.player.dailyBonusGetDate = "20000101";
        Restart();
        Assert.Equal(2, SaveController.player.dailyBonusCurrentDay);
        Assert.Equal(30, SaveController.player.hintNum);
        Assert.Equal("Day 1", Text("Day1/DayText"));
        Assert.Equal("Today", Text("Day2/DayText"));
        SaveController.player.dailyBonusCurrentDay = 7;
        SaveController.player.dailyBonusGetDate = "20000101";
        Restart();
        Assert.Equal(30, SaveController.player.hintNum);
    }

    [Fact]
    public void NewVersionGivesFiveHintsAndTheUpdateDialogWhoseCloseStartsTheLoginBonus()
    {
        Play.Boot();
        Play.Run("wait 2");
        SaveController.player.dailyBonusGetDate = "20000101";
        Restart("1.1.0");
        Assert.Equal(25, SaveController.player.hintNum);
        Assert.Equal("Thank you for updating!", Text("UpdateDialog/Title"));
        Assert.Null(GameObject.Find("LoginBonusDialog"));
        Play.Run("tap UpdateClose");
        Assert.Null(GameObject.Find("UpdateDialog"));
        Assert.Equal(35, SaveController.player.hintNum);
        Assert.NotNull(GameObject.Find("LoginBonusDialog"));
    }

    [Fact]
    public void SoundOffMutesAndIsKeptAfterARestart()
    {
        Play.Boot();
        Play.Run("tap Sound");
        var bgm = GameObject.Find("SoundController/BGM").GetComponent<AudioSource>();
        Assert.True(bgm.mute);
        Assert.False(bgm.isPlaying);
        Assert.Equal("sound_off", Sprite("Canvas/Title/Sound").name);
        Restart();
        Assert.False(SoundController.IsOn());
        Assert.Equal("sound_off", Sprite("Canvas/Title/Sound").name);
        Play.Run("tap Sound");
        bgm = GameObject.Find("SoundController/BGM").GetComponent<AudioSource>();
        Assert.False(bgm.mute);
        Assert.True(bgm.isPlaying);
    }

    [Fact]
    public void LevelSelectShowsLevelOneOpenAndALockedLevelOpensTheLockDialog()
    {
        Play.Boot();
        var output = Play.Run("tap Start");
        Assert.Contains("[Ad] interstitial interstitial_top show", output);
        Assert.Contains("[GA] screen LevelSelect", output);
        Assert.Equal(20, GameObject.Find("LevelContent").transform.childCount);
        Assert.Equal("0/300", Text("Level1/progress/Text"));
        Assert.NotNull(GameObject.Find("Level2/locked"));
        Assert.Equal("   0/6000", Text("Canvas/Level/TotalStar"));
        Assert.Equal(ColorList.LevelColor[1], GameObject.Find("Level2").GetComponent<Image>().color);
        Play.Run("tap Level2");
        Assert.Equal("Locked", Text("LockDialog/Title"));
        Assert.Equal("Collect 100 stars in Level 1 to unlock Level 2.\nOr unlock it now.", Text("LockDialog/Message"));
        Assert.Equal("$0.99", Text("LockDialog/BuyButton/PriceText"));
        Assert.Null(GameObject.Find("Canvas/Stage"));
    }

    [Fact]
    public void StageSelectShowsPlayableLockedAndHintStagesAndOpensThePlayableOnes()
    {
        Play.Boot();
        var output = Play.Run("tap Start", "tap Level1");
        Assert.Contains("[GA] screen StageSelect-1", output);
        Assert.Equal(100, GameObject.Find("StageContent").transform.childCount);
        Assert.Equal("star0", Sprite("StageContent/3/StageImage").name);
        Assert.Equal("stage_lock", Sprite("StageContent/4/StageImage").name);
        Assert.NotNull(GameObject.Find("StageContent/8/HintStageBadgeImage"));
        Assert.Null(GameObject.Find("StageContent/7/HintStageBadgeImage"));
        Play.Run("tap 4");
        GameObject.Find("StageScroll").GetComponent<ScrollRectEx>().OnBeginDrag(null);
        Play.Run("tap 2", "wait 1");
        Assert.NotNull(Object.FindObjectOfType<IndexController>());
        GameObject.Find("StageScroll").GetComponent<ScrollRectEx>().OnEndDrag(null);
        Play.Run("tap 3", "wait 1");
        Assert.Null(Object.FindObjectOfType<IndexController>());
        Assert.Equal(2, StageController.now);
        Assert.True(GameObject.Find("Fade").GetComponent<Canvas>().sortingOrder > GameObject.Find("Canvas").GetComponent<Canvas>().sortingOrder);
        output = Play.Run("wait 2", "tap PauseButton", "tap StageSelectButton", "wait 2");
        Assert.Contains("[GA] screen StageSelect-1", output);
    }

    [Fact]
    public void DebugHandlersClearStagesOpenTheNextLevelAndSave()
    {
        Play.Boot();
        Play.Run("tap Start", "tap Level1");
        var stage = GameObject.Find("Canvas").GetComponent<StageController>();
        stage.Debug_ClearStage1();
        Assert.Equal("star3", Sprite("StageContent/1/StageImage").name);
        Assert.Equal("star0", Sprite("StageContent/4/StageImage").name);
        for (int i = 0; i < 3; i++) stage.Debug_ClearStage10();
        Assert.Equal("93/300", Text("StageTotalStar"));
        Assert.NotNull(GameObject.Find("Level2/locked"));
        stage.Debug_ClearStage10();
        Assert.Equal("0/300", Text("Level2/progress/Text"));
        GameObject.Find("Canvas").GetComponent<LevelController>().Debug_OpenLevel();
        Assert.Contains("[IAP] initialized with", Play.Capture(IAPManager.Instance.Debug_ConsumeAllProducts));
        Play.Boot(prefs: Play.Prefs);
        Assert.Equal(41, SaveController.player.stars.Count(s => s == 3));
        Assert.True(SaveController.player.levelOpen[2]);
        Assert.False(SaveController.player.levelOpen[3]);
    }

    [Fact]
    public void SmallUiPartsPressSpinPointTheCameraAndLeaveTheReleaseBuild()
    {
        Play.Boot();
        Assert.Null(GameObject.Find("DebugItem"));
        Assert.Null(GameObject.Find("VersionText"));
        Assert.Same(Camera.main, GameObject.Find("Canvas").GetComponent<Canvas>().worldCamera);
        var startText = GameObject.Find("Start/Text").GetComponent<RectTransform>();
        var start = GameObject.Find("Start").GetComponent<ButtonDown>();
        start.OnPointerDown(null);
        Assert.Equal(new Vector2(0, -6), startText.anchoredPosition);
        start.OnPointerUp(null);
        Assert.Equal(Vector2.zero, startText.anchoredPosition);
        Play.Run("tap Start");
        Assert.Null(GameObject.Find("DebugOpenLevel"));
        var level = GameObject.Find("Level3");
        level.GetComponent<Button>().interactable = false;
        Play.Run("wait 0.1");
        Assert.Equal(new Color(1, 1, 1, 0.5f), level.transform.Find("complete").GetComponent<Image>().color);
        GameObject.Find("Canvas").transform.Find("Loading").gameObject.SetActive(true);
        Play.Run("wait 0.5");
        Assert.NotEqual(0, GameObject.Find("Loading/Indicator").transform.localEulerAngles.z);
    }

    [Theory]
    [InlineData("ja", "ログインボーナス")]
    [InlineData("zh_TW", "登入獎勵")]
    [InlineData("en", "Login Bonus")]
    public void TextsComeFromTheFileOfTheSystemLanguage(string lang, string title)
    {
        Play.Boot(lang);
        Assert.Equal(title, Text("LoginBonusDialog/Title"));
    }

    [Fact]
    public void EncryptionRoundTripsLongTextsAndGivesBackTheExactBytes()
    {
        var json = "{\"key\": \"" + new string('x', 2001) + "\"}";
        Assert.Equal(json, LocalizationManager.DecryptLocalizeFile(LocalizationManager.EncryptLocalizeFile(json)));
        var bytes = new byte[] { 1, 2, 3 };
        Assert.Equal(bytes, Belravio.AesCryptography.Decrypt(Belravio.AesCryptography.Encrypt(bytes, "key", "iv"), "key", "iv"));
    }
}
