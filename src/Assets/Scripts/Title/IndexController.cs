/*
 * Runs the title screen. On start it logs the screen view unless a stage is being entered
 * automatically, checks for a version change, sets the sound button sprite, and starts the looping
 * ball animation and background music. A version change grants five hints and shows an update
 * dialog, and the login bonus starts only when that dialog closes. With no change, the bonus
 * starts at once. Other handlers share, open leaderboards, achievements, the store and other
 * scenes, and toggle sound, and several of them log an analytics event.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;
using System.Collections;
using Belravio;

/// <summary>
/// タイトル画面の管理
/// </summary>
public class IndexController : MonoBehaviour {
    public GameObject gameCenterDialog;
    public GameObject updateDialog;
    public LoginBonusController loginBonusController;
    public GameObject animationBallObj;
    public Image soundBtnImage;
    /// <summary>
    /// Index 1 is the sound-on sprite, index 0 the sound-off sprite.
    /// </summary>
    public Sprite[] soundBtnSprites;

    const string SHARE_TEXT = "脳を刺激するパズルゲーム「頭が良くなるスライドパズル Roll」が面白い！ #Roll ";
    const string SHARE_URL = "http://share.example/app";
    const string SHARE_IMAGE = "https://social.example/status/1/photo/1";

    /// <summary>
    /// Held while the update dialog is open and run once by PushCloseUpdateDialog.
    /// </summary>
    Action onCloseUpdateDialog;
    bool tokenSent = false;

    void Awake() {
		//画面更新速度を毎秒45回に設定
		QualitySettings.vSyncCount= 0;
        // vSyncCount is set to 0 first, since Unity ignores targetFrameRate while vSync is active.
        Application.targetFrameRate = 45;
    }

	/// <summary>
	/// Runs synchronously up to the final yield; the login bonus depends on checkUpdate below.
	/// </summary>
	IEnumerator Start() {
        if (!LevelController.isAutoGotoStage) {
            AnalyticsManager.ViewScreen("Top");
        }
        checkUpdate(() => {
            loginBonusController.StartLoginBonus();
        });

        if(SoundController.IsOn()) {
            soundBtnImage.sprite = soundBtnSprites[1];
        }
        else {
            soundBtnImage.sprite = soundBtnSprites[0];
        }

        StartCoroutine(IndexAnimation());
        SoundController.PlayBGM(true);

        yield return null;
    }

    void checkUpdate(Action onCloseUpdateDialogAction) {
        if (string.IsNullOrEmpty(SaveController.player.appVersion)) {
            //初回起動時にバージョンを記録しているため、2017.12.04以前のバージョンである場合は初回起動か否か判断できない
            //そのため初回起動時にバージョンを記録する処理を追加する前のバージョンの場合はステージクリア数でチェックを行うことで回避
            if (SaveController.player.stars[0] > 0 || SaveController.player.stars[1] > 0 || SaveController.player.stars[2] > 0) {
                // This value is not saved, and unless the current version is itself "1.0.0", the
                // comparison below sees a mismatch and grants the update bonus. A new player's
                // branch saves the current version, so no bonus follows.
                SaveController.player.appVersion = "1.0.0";
            }
            else {
                SaveController.player.appVersion = NativeUtilsPlugin.GetVersion();
                SaveController.Save();
            }
        }

        // Any difference, upgrade or not, records the new version, adds 5 hints, and defers the
        // callback until the dialog closes.
        if (SaveController.player.appVersion != NativeUtilsPlugin.GetVersion()) {
            SaveController.player.appVersion = NativeUtilsPlugin.GetVersion();
            SaveController.player.hintNum += 5;
            SaveController.Save();

            onCloseUpdateDialog = onCloseUpdateDialogAction;
            updateDialog.SetActive(true);
            SoundController.PlaySE(SEtype.Hint);
        }
        else {
            if (null != onCloseUpdateDialogAction) {
                onCloseUpdateDialogAction();
            }
        }
    }

    /// <summary>
    /// Loops while the object lives. The ball slides to x 1.4 over 3 s, dips to 1.35 and returns,
    /// then rests, and the same is mirrored toward -1.4. Each side waits 3.1 + 0.5 + 1.5 = 5.1 s,
    /// so a cycle lasts 10.2 s.
    /// </summary>
    IEnumerator IndexAnimation() {
        while(true) {
            iTween.MoveTo(animationBallObj, iTween.Hash("x", 1.4f, "easeType", iTween.EaseType.easeInSine, "time", 3f));
            yield return new WaitForSeconds(3.1f);
            iTween.MoveTo(animationBallObj, iTween.Hash("x", 1.35f, "easeType", iTween.EaseType.easeOutCubic, "time", 0.5f));
            yield return new WaitForSeconds(0.5f);
            iTween.MoveTo(animationBallObj, iTween.Hash("x", 1.4f, "easeType", iTween.EaseType.easeInCubic, "time", 0.5f));
            yield return new WaitForSeconds(1.5f);

            iTween.MoveTo(animationBallObj, iTween.Hash("x", -1.4f, "easeType", iTween.EaseType.easeInSine, "time", 3f));
            yield return new WaitForSeconds(3.1f);
            iTween.MoveTo(animationBallObj, iTween.Hash("x", -1.35f, "easeType", iTween.EaseType.easeOutCubic, "time", 0.5f));
            yield return new WaitForSeconds(0.5f);
            iTween.MoveTo(animationBallObj, iTween.Hash("x", -1.4f, "easeType", iTween.EaseType.easeInCubic, "time", 0.5f));
            yield return new WaitForSeconds(1.5f);
        }
    }

    /// <summary>
    /// ソーシャルボタンを押したとき
    /// </summary>
    public void PushSocialBtn() {
        // The localized "top_share" text is a format string that takes SHARE_URL and SHARE_IMAGE
        // as its arguments.
        var text = string.Format(LocalizationManager.Instance.GetText("top_share"), SHARE_URL, SHARE_IMAGE);
        SocialConnector.Share(text, "", "");
        GoogleAnalyticsV4.instance.LogEvent("Top", "Share", "", 1);
    }

    public void PushSound() {
        // tag records the state being switched to: "Off" unless sound was off before the press.
        var tag = "Off";
        if(SoundController.IsOn()) {
            SoundController.StopBGM(true);
            SoundController.OnOff(false);
            soundBtnImage.sprite = soundBtnSprites[0];
        }
        else {
            tag = "On";
            SoundController.OnOff(true);
            soundBtnImage.sprite = soundBtnSprites[1];
            SoundController.PlayBGM(true);
        }

        GoogleAnalyticsV4.instance.LogEvent("Top", "Volume", tag, 1);
    }

    /// <summary>
    /// ランキングボタン
    /// </summary>
    public void PushRanking() {
        RankingUtility.ShowLeaderboardUI();
        GoogleAnalyticsV4.instance.LogEvent("Top", "Ranking", "", 1);
    }

    /// <summary>
    /// 実績ボタン
    /// </summary>
    public void PushAchivement() {
        RankingUtility.ShowAchievementsUI();
        GoogleAnalyticsV4.instance.LogEvent("Top", "Achievement", "", 1);
    }

    /// <summary>
    /// ストアボタン
    /// </summary>
    public void PushStore() {
        // Loaded additively so the title scene stays underneath.
        SceneManager.LoadScene("Store", LoadSceneMode.Additive);
    }

    /// <summary>
    /// アップデートダイアログ - レビューする
    /// </summary>
    public void PushReview() {
        ReviewAPIController.OpenReview(true);
        GoogleAnalyticsV4.instance.LogEvent("ReviewDialog", "Update", "", 1);
        // Closing runs the deferred login bonus.
        PushCloseUpdateDialog();
    }
    /// <summary>
    /// アップデートダイアログ - おすすめアプリを見る
    /// </summary>
    public void PushRecommendApps() {
        // Leaves the update dialog open, so the login bonus still waits for PushCloseUpdateDialog.
        SceneManager.LoadScene("RecommendApps", LoadSceneMode.Additive);
    }
    /// <summary>
    /// アップデートダイアログ - 閉じる
    /// </summary>
    public void PushCloseUpdateDialog() {
        // Clearing the action makes any later close only hide the dialog.
        if (null != onCloseUpdateDialog) {
            onCloseUpdateDialog();
            onCloseUpdateDialog = null;
        }
        updateDialog.SetActive(false);
    }
}
