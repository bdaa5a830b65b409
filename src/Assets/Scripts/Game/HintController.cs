/*
 * Shows puzzle hints for the current stage and keeps the hint counter in step with saved player
 * data. The hint button spends one stored hint and calls ShowHint. With no hints left, it loads
 * the Store scene on top and, once the load finishes, hooks a close callback that refreshes the
 * counter. The video path fills a dialog with localized text, then PushDo plays a rewarded ad and
 * calls ShowHint only on success. ShowHint places hint images on the drag field and starts a blink
 * coroutine, which CancelHintCoroutine can stop.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Belravio;

/// <summary>
/// ヒントの管理
/// </summary>
public class HintController : MonoBehaviour {
    public DragController dragCont;
    public Button hintButton;
    public Button videoHintButton;
    public Text hintNumText;
    public GameObject hintAnimeObj;   //ヒント位置を示すオブジェクトコンポーネント（点滅などの演出）
    public float hintAnimeSpeed;
    public GameObject movieDialog;
    /// <summary>
    /// Set true by ShowHint and cleared only by Reset; PushCancel leaves it unchanged.
    /// </summary>
    public bool showing;
    public EventSystem eventSystem;

    int hintId = 0;
    Block targetBlock;
    Vector2 targetPosition;

    /// <summary>
    /// Per-field-size layout: maxCount drives the centring offset, blockSize is the cell pitch in
    /// anchored units, and the iTweenMoveDistance values are used by ShowHint as the scale of each
    /// hint image.
    /// </summary>
    const int maxCount_4x4 = 3;
    const float blockSize_4x4 = 233f;
    const float iTweenMoveDistance_4x4 = 1.16f;

    const int maxCount_5x5 = 4;
    const float blockSize_5x5 = 186f;
    const float iTweenMoveDistance_5x5 = 0.93f;

    /// <summary>
    /// Null when no blink is running, which is how CancelHintCoroutine decides whether to act.
    /// </summary>
    Coroutine hintCoroutine;

    void Start() {
        UpdateHintNum();
    }

    /// <summary>
    /// Font size is reset to 30 first so an earlier "+" state does not keep size 35. A count of 0
    /// shows "+", matching PushHintButton sending the player to the store at zero. Counts over 99
    /// show "99+", e.g. 110 shows "99+".
    /// </summary>
    public void UpdateHintNum() {
        int num = SaveController.player.hintNum;
        hintNumText.fontSize = 30;
        if(0 == num) {
            hintNumText.text = "+";
            hintNumText.fontSize = 35;
        } else if(99 < num) {
            hintNumText.text = "99+";
        } else {
            hintNumText.text = "" + num;
        }
    }

    public void Reset() {
        hintButton.interactable = true;
        videoHintButton.interactable = true;
        showing = false;
    }

    public void PushHintButton() {
        if(0 < SaveController.player.hintNum) {
            ShowHint();
            SaveController.player.hintNum--;
            SaveController.Save();
            UpdateHintNum();
       } else {
            //ヒント所持数無しの場合はストア画面へ
            AsyncOperation async = SceneManager.LoadSceneAsync("Store", LoadSceneMode.Additive);
            //ストアの購入処理後にヒント所持数を再取得する為の処理を追加
            StartCoroutine(setStoreCloseAction(async));
        }
    }

    /// <summary>
    /// StoreController only exists once the additive load is done, so waiting on isDone comes
    /// before FindObjectOfType; this replaces any onClose already set.
    /// </summary>
    System.Collections.IEnumerator setStoreCloseAction(AsyncOperation asyncOperation) {
        yield return new WaitUntil(() => asyncOperation.isDone);
        FindObjectOfType<StoreController>().onClose = () => UpdateHintNum();
    }

    /// <summary>
    /// Only fills and opens the dialog; the ad itself is started by PushDo, which also hides this
    /// dialog.
    /// </summary>
    public void PushVideoHintButton() {
        movieDialog.transform.Find("Title").GetComponent<Text>().text = LocalizationManager.Instance.GetText("game_hint");
        movieDialog.transform.Find("Message").GetComponent<Text>().text = LocalizationManager.Instance.GetText("game_hint2");
        movieDialog.transform.Find("ReviewButton").Find("Text").GetComponent<Text>().text = LocalizationManager.Instance.GetText("game_hint_movie");
        movieDialog.transform.Find("CancelButton").Find("Text").GetComponent<Text>().text = LocalizationManager.Instance.GetText("game_hint_cancel");
        movieDialog.SetActive(true);
    }

    public void PushDo() {
        targetBlock = null;

        AnalyticsManager.UseHint(LevelController.now + 1, StageController.now + 1);

        // Sound state is captured before muting so the ad-closed handler can restore it. The
        // EventSystem stays off until that handler runs, on success and failure alike.
        var sound = SoundController.IsOn();
        SoundController.OnOff(false);
        eventSystem.enabled = false;

        AdSwitcher.VideoHint.SetAdClosedHandler((config, result, isSkipped) => {
            SoundController.OnOff(sound);
            if(result) {
                ShowHint();
            } else {
                var errorMsg = LocalizationManager.Instance.GetText("video_play_failed");
                NativeUtilsPlugin.Alert("Error", errorMsg);
            }

            eventSystem.enabled = true;
        });

        // The closed handler is registered before Show so it is in place when the ad ends.
        AdSwitcher.VideoHint.Show();
        movieDialog.SetActive(false);
    }

    /// <summary>
    /// リセット、勝利を目指すを押した時の処理
    /// </summary>
    public void PushCancel(bool isResetButton) {
        dragCont.isHint = false;
        iTween.Stop(hintAnimeObj);
        hintAnimeObj.SetActive(false);
        if(!isResetButton) {
            hintButton.interactable = true;
            videoHintButton.interactable = true;
        }
    }

    /// <summary>
    /// ヒントの表示
    /// </summary>
    public void ShowHint() {
        // The buttons stay disabled until Reset or a non-reset PushCancel.
        hintButton.interactable = false;
        videoHintButton.interactable = false;

        int maxCount = 0;
        float blockSize = 0f;
        SoundController.PlaySE(SEtype.Hint);
        showing = true;
        float iTweenMoveDistance;

        // Field sizes other than 4 and 5 leave maxCount, blockSize and the scale at 0, so every
        // hint sits at the origin at zero scale.
        if(4 == dragCont.nowStage.fieldSize) {
            maxCount = maxCount_4x4;
            blockSize = blockSize_4x4;
            iTweenMoveDistance = iTweenMoveDistance_4x4;
        } else if(5 == dragCont.nowStage.fieldSize) {
            maxCount = maxCount_5x5;
            blockSize = blockSize_5x5;
            iTweenMoveDistance = iTweenMoveDistance_5x5;
        } else {
            iTweenMoveDistance = 0f;
        }
        for(int i = 0; i < dragCont.nowStage.hints.Count; i++) {
            Hint tmpHint = dragCont.nowStage.hints[i];
            int tmpBlock;
            // The absolute value of the block is used, and values above 15 drop by 15. For
            // example, -18 becomes 18, then 3, and loads the prefab Hints/3.
            if(0 > tmpHint.block) {
                tmpBlock = -tmpHint.block;
            } else {
                tmpBlock = tmpHint.block;
            }

            if (tmpBlock > 15) tmpBlock -= 15;

            GameObject hint = Instantiate(Resources.Load("Hints/" + tmpBlock)) as GameObject;
            hint.transform.SetParent(dragCont.transform);
            Color color = ColorList.LevelColor[ColorList.CurIndex];

            color.a = ColorList.hintAlpha;
            hint.GetComponent<Image>().color = color;

            RectTransform rect = hint.GetComponent<RectTransform>();
            rect.localScale = Vector3.one * iTweenMoveDistance;
            // For a 4x4 field (233, maxCount 3), a hint at x=1, y=2 gives (233 - 349.5, -466 +
            // 349.5) = (-116.5, -116.5).
            rect.anchoredPosition = new Vector2(blockSize * tmpHint.x - (blockSize * 0.5f * maxCount),
                                                blockSize * -tmpHint.y + (blockSize * 0.5f * maxCount));

        }
        hintCoroutine = StartCoroutine(hintAnimtion());
    }

    /// <summary>
    /// Tagged hints are collected once at the start. They are then hidden for 0.5 s and shown again
    /// twice, about 2 s in all, ending visible. FindGameObjectsWithTag returns only active objects.
    /// </summary>
    System.Collections.IEnumerator hintAnimtion() {
        //ヒントブロックを探す
        GameObject[] hints = GameObject.FindGameObjectsWithTag("Hint");
        for(int j = 0; j < 2; j++) {
            yield return new WaitForSeconds(0.5f);
            for(int i = 0; i < hints.Length; ++i) {
                hints[i].SetActive(false);
            }
            yield return new WaitForSeconds(0.5f);
            for(int i = 0; i < hints.Length; ++i) {
                hints[i].SetActive(true);
            }
        }

        hintCoroutine = null;
    }

    /// <summary>
    /// フィールドタップ時のヒントコルーチンのキャンセル用関数
    /// </summary>
    public void CancelHintCoroutine() {
        // Stopping mid-blink can leave hints hidden, so every tagged child of the drag field is
        // shown again.
        if(null != hintCoroutine) {
            StopCoroutine(hintCoroutine);
            hintCoroutine = null;
            foreach(Transform t in dragCont.transform) {
                if(t.gameObject.CompareTag("Hint")) t.gameObject.SetActive(true);
            }
        }
    }
}
