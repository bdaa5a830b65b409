/*
 * Drives the level-select screen. Start totals the saved stars and builds one button per entry in
 * levelOpen, named "Level1", "Level2" and so on, each styled through UpdateLevelButton. Those
 * names are how buttons are found again later and how a pressed button maps back to its 0-based
 * index. Picking an open level records it in the static now and starts StageController. Picking a
 * locked one fills a purchase dialog whose buy button goes through IAPManager and, on success,
 * plays an unlock animation.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Belravio;

public class LevelController : MonoBehaviour
{
    public GameObject levelObj;
    public Text totalStarTxt;
    public Image allCompleteTrophyImg;
    public GameObject levelBtnObj;
    public Transform levelBtnParent;
    public GameObject reviewDialog;
    public GameObject lockDialog;

    public IAPProductPrice unlockPrice;
    public Text lockDialogMessage;

    /// <summary>
    /// 0-based index of the chosen level; Start reopens it when isAutoGotoStage is set.
    /// </summary>
    public static int now;
    private StageController stageCont;

    /// <summary>
    /// Button of the second level (index 1), captured in Start for PushReview to restyle.
    /// </summary>
    private GameObject secoundBtn;

    /// <summary>
    /// Start clears this before acting on it, so one setting causes one automatic jump.
    /// </summary>
    public static bool isAutoGotoStage = false;

    public GameObject loading;

    void Start()
    {
        stageCont = GetComponent<StageController>();

        int totalStar = 0;
        // Only positive entries are added, so zero or negative values contribute nothing to the
        // total.
        foreach(int s in SaveController.player.stars)
        {
            if(s>0)
                totalStar += s;
        }        
        
        // Pads the count to four characters by appending spaces to the label's existing text: 42
        // adds two spaces, 7 adds three, and 1000 or more adds none.
        if (totalStar < 1000) totalStarTxt.text += " ";
        if (totalStar < 100 ) totalStarTxt.text += " ";
        if (totalStar < 10  ) totalStarTxt.text += " ";

        // The maximum is three stars per saved entry, so 500 entries give "/1500".
        totalStarTxt.text += totalStar + "/" + SaveController.player.stars.Count * 3;
        // The trophy shows only when the total reaches that maximum.
        allCompleteTrophyImg.enabled = (totalStar == SaveController.player.stars.Count * 3 );

        for(int i=0;i< SaveController.player.levelOpen.Count; i++)
        {
            GameObject t = Instantiate(levelBtnObj);
            // This name format is parsed by PushLevelSelectBtn and searched for by
            // UpdateLevelButton and unlockLevel, so changing it breaks all three.
            t.name = "Level" + (i + 1);
            t.transform.SetParent(levelBtnParent);
            t.transform.localScale = Vector3.one;

            Text txt = t.transform.Find("LevelText").GetComponent<Text>();
            txt.text = "Level " + (i + 1);            

            UpdateLevelButton(i, t);   

            if(i==1)
            {
                secoundBtn = t;
            }

        }

        // Opens the list first so the buttons are refreshed, then reopens the remembered level.
        if (isAutoGotoStage)
        {
            isAutoGotoStage = false;
            openProcess();
            StageSelect(now);
        }

    }

    /// <summary>
    /// Sets the locked, progress and complete children and the color of level i's button. Without
    /// obj, the button is looked up by name, and nothing happens if none exists.
    /// </summary>
    public void UpdateLevelButton(int i, GameObject obj = null)
    {
        if (obj == null)
            obj = GameObject.Find("Level" + (i + 1));

        if (obj == null)
            return;

        if (SaveController.player.levelOpen[i])
        {
            obj.transform.Find("locked").gameObject.SetActive(false);

            int nowStars = 0;
            // Level i owns stars[i*100] through stars[i*100+99]; for i = 1 that is entries
            // 100–199. stars needs at least (i+1)*100 entries.
            for (int j = i * 100; j < i * 100 + 100; j++)
            {
                if (SaveController.player.stars[j] > 0)
                    nowStars += SaveController.player.stars[j];
            }

            // At 300 the progress child is hidden and complete is left as it is. Otherwise
            // complete is hidden and "n/300" is shown.
            if (nowStars == 300)
                obj.transform.Find("progress").gameObject.SetActive(false);
            else
            {
                obj.transform.Find("complete").gameObject.SetActive(false);
                obj.transform.Find("progress").gameObject.SetActive(true);
                obj.transform.Find("progress").GetComponentInChildren<Text>().text = nowStars + "/300";
            }
        }
        else
        {
            // A locked level shows neither progress nor complete.
            obj.transform.Find("progress").gameObject.SetActive(false);
            obj.transform.Find("complete").gameObject.SetActive(false);
        }

        // ColorList.LevelColor needs an entry for every level index.
        obj.GetComponent<Image>().color = ColorList.LevelColor[i];
    }

    public void PushLevelSelectBtn(GameObject obj)
    {
        // "Level12" becomes "12", which becomes index 11.
        StageSelect(int.Parse(obj.name.Replace("Level",String.Empty))-1);
    }

    private void StageSelect(int num)
    {
        if (SaveController.player.levelOpen[num])
        {
            // now is set before Init runs.
            now = num;
            stageCont.Init();
        }
        else
        {
            // The format arguments are the 1-based number of this level and of the level before
            // it; for num = 2 they are 3 and 2.
            string message = string.Format(LocalizationManager.Instance.GetText("level_dialog_unlock_level_other"),
                                           num + 1, num);
            lockDialogMessage.text = message;
            lockDialog.transform.FindChild("Title").GetComponent<Text>().text =
                LocalizationManager.Instance.GetText("level_dialog_locked");
            lockDialog.transform.FindChild("BuyButton").FindChild("Text").GetComponent<Text>().text =
                LocalizationManager.Instance.GetText("level_dialog_button_buy");
            lockDialog.transform.FindChild("CancelButton").FindChild("Text").GetComponent<Text>().text =
                LocalizationManager.Instance.GetText("level_dialog_button_cancel");
            
            // Shows the dialog by activating the parent of the message text.
            lockDialogMessage.transform.parent.gameObject.SetActive(true);

            Button buyButton = lockDialog.transform.FindChild("BuyButton").GetComponent<Button>();
            buyButton.image.color = ColorList.LevelColor[num];
            // The dialog is reused, so old listeners are cleared first; otherwise each visit would
            // add another purchase call to a single tap.
            buyButton.onClick.RemoveAllListeners();
            buyButton.onClick.AddListener(()=>
            {
                pushUnlock(num);
            });

            // The price display takes the 1-based level number.
            unlockPrice.num = num + 1;
            unlockPrice.StartUpdate();
        }
    }

    /// <summary>
    /// Logs analytics, shows an interstitial ad, then opens the level list.
    /// </summary>
    public void PushOpen()
    {
        GoogleAnalyticsV4.instance.LogEvent("Top", "Start", String.Empty, 1);
        AnalyticsManager.ViewScreen("LevelSelect");
        
        AdSwitcher.InterstitialTop.Show();

        openProcess();
    }

    private void openProcess()
    {
        levelObj.SetActive(true);

        for (int i = 0; i < SaveController.player.levelOpen.Count; i++)
        {
            UpdateLevelButton(i);
        }
        // 1 is the top of a vertical ScrollRect, so the list reopens scrolled to the first level.
        levelBtnParent.parent.GetComponent<ScrollRect>().verticalNormalizedPosition = 1;
    }

    /// <summary>
    /// Opens the review prompt and redraws the second button as open with "0/300". Only the
    /// button's appearance changes in this method.
    /// </summary>
    public void PushReview()
    {
        ReviewAPIController.OpenReview(true);

        secoundBtn.transform.Find("locked").gameObject.SetActive(false);
        secoundBtn.transform.Find("complete").gameObject.SetActive(false);
        secoundBtn.transform.Find("progress").gameObject.SetActive(true);
        secoundBtn.transform.Find("progress").GetComponentInChildren<Text>().text = "0/300";
        secoundBtn.GetComponent<Image>().color = ColorList.LevelColor[1];

        GoogleAnalyticsV4.instance.LogEvent("ReviewDialog", "Level2Unlock", String.Empty, 1);
    }

    private void pushUnlock(int num)
    {
        loading.SetActive(true);

        // UnlockLevels maps product id to level number, so inverting it gives level to product id.
        // ToDictionary throws if two products share a level, and the lookup throws if the level
        // has no product.
        var id2Level =
            IAPManager.UnlockLevels.Keys.ToDictionary(k => IAPManager.UnlockLevels[k]);
        var productId = id2Level[num + 1];
        IAPManager.Instance.Purchase(productId, (pid, result) =>
        {
            // Succeed plays the unlock animation and Failed shows an alert. Any other result just
            // closes, since the spinner and dialog are hidden in every case below.
            if (result == IAPManager.ResultStatus.Succeed)
            {
                unlockLevel(num + 1);
            }
            else if(result == IAPManager.ResultStatus.Failed)
            {
                var retryText = LocalizationManager.Instance.GetText("purchase_failed");
                NativeUtilsPlugin.Alert("Error", retryText);
            }
            
            loading.SetActive(false);
            lockDialog.SetActive(false);
        });
    }

    /// <summary>
    /// level is 1-based, matching the button name. The EventSystem stays disabled for the whole
    /// animation so no taps land mid-sequence; it is re-enabled only in the last callback.
    /// </summary>
    private void unlockLevel(int level)
    {
        GameObject lvl = GameObject.Find("Level" + level);
        Transform locked = lvl.transform.Find("locked");
        Transform progress = lvl.transform.Find("progress");

        RectTransform lockImageRT = locked.Find("lock").GetComponent<RectTransform>();
        RectTransform lockTextRT = locked.Find("Text").GetComponent<RectTransform>();
        EventSystem eventSystem = EventSystem.current;

        eventSystem.enabled = false;
        // Timeline: wait 0.2 s, shake the lock (to 7° in 0.1 s, two ping-pong swings to -7°, back
        // to 0° in 0.1 s), wait 0.3 s, play the sound while the lock and its text fade out in 0.2
        // s, then show progress and fade it in.
        LeanTween.delayedCall(0.2f, () =>
        {
            // 錠前 揺らす
            LeanTween.rotateZ(locked.gameObject, 7f, 0.1f)// 右 7°
                     .setOnComplete(() =>   
            {
                LeanTween.rotateZ(locked.gameObject, -7f, 0.2f)// 左 7° x 2 
                         .setLoopPingPong(2)
                         .setOnComplete(() => 
                {
                    LeanTween.rotateZ(locked.gameObject, 0f, 0.1f)// ゼロ
                             .setOnComplete(() => 
                    {
                        LeanTween.delayedCall(0.3f, () =>// 0.3秒後
                        {
                            SoundController.PlaySE(SEtype.Hint);
                            LeanTween.alpha(lockImageRT, 0f, 0.2f);// 錠前 透過 0.2秒
                            LeanTween.alphaText(lockTextRT, 0f, 0.2f) // テキスト 透過 0.2 秒
                                     .setOnComplete(() =>// アニメーションの終了処理
                            {
                                // 非表示
                                locked.gameObject.SetActive(false);

                                // 表示あり
                                progress.gameObject.SetActive(true);

                                RectTransform starRT = progress.Find("star").GetComponent<RectTransform>();
                                RectTransform starTextRT = progress.Find("Text").GetComponent<RectTransform>();

                                // 初期値代入
                                starTextRT.GetComponentInChildren<Text>().text = "0/300";

                                // 透過
                                Color color = starRT.GetComponent<Image>().color;
                                // Alpha starts at 0 so the 0.2 s fade below begins from invisible.
                                color.a = 0f;// 透過
                                starRT.GetComponent<Image>().color = color;

                                color = starTextRT.GetComponent<Text>().color;
                                color.a = 0f;// 透過
                                starTextRT.GetComponent<Text>().color = color;

                                LeanTween.alpha(starRT, 1f, 0.2f);// 星 透過 0.2秒
                                LeanTween.alphaText(starTextRT, 1f, 0.2f);// テキスト 透過 0.2秒

                                eventSystem.enabled = true;
                            });
                        });
                    });
                });
            });
        });
    }

    // 錠前　振る
    private void swayLockImage(RectTransform lockImageRT, System.Action onComplete)
    {
        float time = 0.1f;

        // 右に揺らす
        LeanTween.rotateZ(lockImageRT.gameObject, 15f, time)
                 .setOnComplete(() =>
        {
            // 左に戻す
            LeanTween.rotateZ(lockImageRT.gameObject, -15f, time * 2)
                     .setLoopPingPong(1)
                     .setOnComplete(() =>
            {
                // 左右に揺らしたので、最初の角度に戻す
                LeanTween.rotateZ(lockImageRT.gameObject, 0f, time)
                         .setOnComplete(onComplete);// 完了時のリスナーでアニメーション終了
            });
        });
    }

    /// <summary>
    /// Opens only the first still-locked level per call, refreshes its button and saves; when every
    /// level is open it only saves.
    /// </summary>
    public void Debug_OpenLevel()
    {
        for (int i = 0; i < SaveController.player.levelOpen.Count; i++)
        {
            if (SaveController.player.levelOpen[i] == false)
            {
                SaveController.player.levelOpen[i] = true;
                UpdateLevelButton(i);
                break;
            }
        }
        SaveController.Save();
    }
}
