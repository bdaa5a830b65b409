/*
 * Runs one puzzle stage scene from loading to the clear dialog. Start defers StageLoad, which
 * parses the stage CSV for the current LevelController.now and StageController.now into a Stage
 * and passes it to DragController; CompleteLoadStage then plays the intro slide and re-enables
 * input. CompleteGoal disables input and plays the end slide, whose iTween completion calls
 * StartBallAnime on the drag controller's object. OpenClearDialog records stars, unlocks levels,
 * recounts the static allClear and chains the review, hint and star animations through the
 * onReviewDialogClose and onGetHintDialogClose callbacks. The cached EventSystem is switched off
 * while loading and animating, and the playing flag limits the resume pause dialog to live play.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using Belravio;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// ゲームコントローラー
/// </summary>
public class GameController : MonoBehaviour
{
    /// <summary>
    /// 素晴らしいレビューダイアログタイトル文言
    /// </summary>
    private const string REVIEW_TITLE = "レビューのお願い";
    /// <summary>
    /// 素晴らしいレビューダイアログメッセージ文言
    /// </summary>
    private const string REVIEW_MESSAGE = "ご利用ありがとうございます。\n\n今後も無料でアプリを提供できるよう、\n5つ星評価をしていただけると幸いです。";
    /// <summary>
    /// 素晴らしいレビューダイアログメッセージ文言
    /// </summary>
    private const string COMPLETE_TITLE = "素晴らしい";
    /// <summary>
    /// 素晴らしいレビューダイアログメッセージ文言
    /// </summary>
    private const string COMPLETE_MESSAGE = " のすべてのスターがコンプリート\nされました。\n\n今後も無料でアプリを提供できるよう、\n5つ星評価をしていただけると幸いです。";
    /// <summary>
    /// レベル開放レビューダイアログタイトル文言
    /// </summary>
    private const string LEVEL_OPEN_TITLE = "おめでとうございます";
    /// <summary>
    /// レベル開放レビューダイアログメッセージ文言 1段目にはレベル名が入る
    /// </summary>
    private const string LEVEL_OPEN_MESSAGE = " が開放されました。\n\n今後も無料でアプリを提供できるよう、\n5つ星評価をしていただけると幸いです。";
    /// <summary>
    /// レベル2開放レビューダイアログタイトル文言
    /// </summary>
    private const string LEVEL2_OPEN_TITLE = "Level 2 開放チャンス";
    /// <summary>
    /// レベル2開放レビューダイアログメッセージ文言
    /// </summary>
    private const string LEVEL2_OPEN_MESSAGE = "アプリを評価すると\nLevel 2 を開放できます。\n\n今後も無料でアプリを提供できるよう、\n5つ星評価をしていただけると幸いです。";

    /// <summary>
    /// シェアメッセージ1
    /// </summary>
    private const string SHARE_TEXT1 = "Professional-Lv";
    /// <summary>
    /// シェアメッセージ2
    /// </summary>
    private const string SHARE_TEXT2 = "をクリア！脳を刺激するパズルゲーム「頭が良くなるスライドパズル Roll」が面白い！  #Roll ";
    /// <summary>
    /// シェア URL
    /// </summary>
    private const string SHARE_URL = "http://applink.example/game";
    /// <summary>
    /// シェア用画像URL
    /// </summary>
    private const string SHARE_IMAGE = "https://share.example/status/0/photo/1";

    /// <summary>
    /// ドラッグコントローラー
    /// </summary>
    public DragController dragCont;

    /// <summary>
    /// ヒントコントローラー
    /// </summary>
    public HintController hintCont;

    /// <summary>
    /// ヘッダーイメージ
    /// </summary>
    public Image headerImg;

    /// <summary>
    /// ステージテキスト
    /// </summary>
    public Text stageTxt;

    /// <summary>
    /// 星のイメージ
    /// </summary>
    public Image[] starsObj;

    /// <summary>
    /// ステージスタートアニメーションオブジェクト
    /// </summary>
    public GameObject startAnimeObj;

    /// <summary>
    /// ステージスタートアニメーションスピード
    /// </summary>
    public float startAnimeSpeed;
    /// <summary>
    /// ステージスタートアニメーション表示時間
    /// </summary>
    public float startAnimeWaitTime;

    /// <summary>
    /// ステージエンドアニメーションオブジェクト
    /// </summary>
    public GameObject endAnimeObj;

    /// <summary>
    /// ステージエンドアニメーションスピード
    /// </summary>
    public float endAnimeSpeed;
    /// <summary>
    /// ステージエンドアニメーション表示時間
    /// </summary>
    public float endAnimeWaitTime;

    /// <summary>
    /// ポーズダイアログ
    /// </summary>
    public GameObject pauseDialog;

    /// <summary>
    /// クリアダイアログ
    /// </summary>
    public GameObject clearDialog;
    /// <summary>
    /// 次へボタン
    /// </summary>
    public Button clearNextButton;
    /// <summary>
    /// ホームボタン
    /// </summary>
    public Button clearHomeButton;
    /// <summary>
    /// リトライボタン
    /// </summary>
    public Button clearRetryButton;
    /// <summary>
    /// シェアボタン
    /// </summary>
    public Button clearShareButton;
    /// <summary>
    /// クリアダイアログテキスト(NICE,GOOD)
    /// </summary>
    public Text clearText;
    /// <summary>
    /// クリアダイアログイメージ
    /// </summary>
    public Image clearImg;
    /// <summary>
    /// クリアダイアログ星
    /// </summary>
    public Transform[] clearStars;
    /// <summary>
    /// 星アニメーション時間
    /// </summary>
    public float starAnimeSpeed;

    /// <summary>
    /// レビューダイアログ
    /// </summary>
    public GameObject reviewDialog;
    /// <summary>
    /// レビューダイアログタイトル
    /// </summary>
    public Text reviewTitle;
    /// <summary>
    /// レビューダイアログメッセージ
    /// </summary>
    public Text reviewMessage;

    /// <summary>
    /// ヒントダイアログ
    /// </summary>
    public GameObject getHintDialog;
    /// <summary>
    /// ヒントダイアログメッセージ
    /// </summary>
    public Text getHintMessage;

    /// <summary>
    /// レビューログアクション内容
    /// </summary>
    private string reviewLogAction;

    /// <summary>
    /// 現在のクリア数
    /// </summary>
    private static int allClear = 0;

    /// <summary>
    /// ステージ開始時間
    /// </summary>
    public float startTime = 0;
    /// <summary>
    /// 移動回数
    /// </summary>
    public int moveCount = 0;
    /// <summary>
    /// リセット回数
    /// </summary>
    public int resetCount = 0;

    /// <summary>
    /// レビューダイアログを閉じた時の処理
    /// </summary>
    private Action onReviewDialogClose;
    /// <summary>
    /// ヒントゲットダイアログを閉じた時の処理
    /// </summary>
    private Action onGetHintDialogClose;
    /// <summary>
    /// ポーズダイアログを閉じた時の処理
    /// </summary>
    private Action onPauseDialogClose;
    /// <summary>
    /// ゲームプレイ中かどうか
    /// </summary>
    private bool playing = false;
    /// <summary>
    /// バックグラウンドに入った時間
    /// </summary>
    private long pauseStartTime;

    /// <summary>
    /// イベントシステム
    /// </summary>
    private UnityEngine.EventSystems.EventSystem eventSystem;

    /// <summary>
    /// 初期化
    /// </summary>
    private void Start()
    {
        // Cache the current EventSystem so every later method enables and disables input on the
        // same instance.
        eventSystem = UnityEngine.EventSystems.EventSystem.current;
        playing = false;
        AdSwitcher.canShowInterstitial = false;
        // Invoke calls a method by name and cannot pass arguments, so this schedules the
        // parameterless StageLoad overload 0.1 seconds after the scene starts.
        Invoke("StageLoad", 0.1f);
    }

    /// <summary>
    /// Unity calls this with true when the app goes to the background and false when it returns;
    /// only the resume branch acts, and only while a stage is being played.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            // OS Paused Game

            pauseStartTime = DateTime.UtcNow.Ticks;
        }
        else
        {
            // OS Resume Game

            if (playing)
            {
                // Ticks are 100 ns units, so TicksPerMinute is 600,000,000; after 90 seconds away
                // the difference is 900,000,000 and the pause dialog opens, but after 30 seconds
                // it does not.
                if (DateTime.UtcNow.Ticks - pauseStartTime > TimeSpan.TicksPerMinute) // 1分
                {
                    // This callback is stored rather than run now; PushPauseDialog(false) runs it
                    // once and clears it, so the interstitial shows only when the player closes
                    // the pause dialog.
                    onPauseDialogClose = delegate()
                    {
                        AdSwitcher.InterstitialRestart.Show();
                    };
                    PushPauseDialog(true);
                }
            }
        }
    }

    /// <summary>
    /// ステージ読み込み
    /// </summary>
    private void StageLoad()
    {
        // The parameterless overload exists for Invoke; it does a fresh load with BGM, not a
        // reset.
        Log.D("StageLoad()");
        StageLoad(true);
    }

    /// <summary>
    /// ステージ読み込み
    /// </summary>
    /// <param name="isPlayBGM">BGMを再生するかどうか</param>
    /// <param name="isResest">リセットかどうか</param>
    private void StageLoad(bool isPlayBGM, bool isResest = false)
    {
        // Input stays off through loading and the intro animation; StartAnimation turns it back on
        // at its end.
        eventSystem.enabled = false;
        // A reset keeps startTime and the hint state, so the time later sent to ExitStage covers
        // all retries, and resetCount counts them; a fresh load clears both counters, resets hints
        // and logs a new play.
        if (isResest)
        {
            moveCount = 0;
            resetCount++;
        }
        else
        {
            startTime = Time.time;
            moveCount = 0;
            resetCount = 0;
            hintCont.Reset();
            // Analytics uses 1-based numbers, so level index 0 and stage index 4 are logged as
            // screen "Game-1-5".
            AnalyticsManager.ViewScreen("Game-" + (LevelController.now + 1) + "-" + (StageController.now + 1));
            AnalyticsManager.PlayStage(LevelController.now + 1, StageController.now + 1);
        }
        if (isPlayBGM)
        {
            SoundController.PlayBGM(false);
        }
        // ColorList.LevelColor is indexed by the 0-based level.
        headerImg.color = ColorList.LevelColor[LevelController.now];
        stageTxt.text = "Level " + (LevelController.now + 1) + "-" + (StageController.now + 1);
        // Hide all three header stars by zero scale first, so that a stage with fewer saved stars
        // does not keep stars from the previous load.
        for (int i = 0; i < 3; i++)
        {
            starsObj[i].transform.localScale = Vector3.zero;
        }
        // Stars are stored flat at level*100+stage, so level index 2 and stage index 7 use slot
        // 207; a saved value of -1 or 0 makes the next loop run zero times and leaves every star
        // hidden.
        int starCount = SaveController.player.stars[LevelController.now * 100 + StageController.now];
        for (int i = 0; i < starCount; i++)
        {
            starsObj[i].transform.localScale = Vector3.one;
        }
        // Resources.Load takes a path without extension, so level index 2 and stage index 7 load
        // "Stages/3_8".
        Stage stage = LoadStageData("Stages/" + (LevelController.now + 1) + "_" + (StageController.now + 1));
        // The level and stage read from the CSV header are overwritten with the current 1-based
        // selection.
        stage.level = LevelController.now + 1;
        stage.stage = StageController.now + 1;
        if (stage != null)
        {
            dragCont.LoadStage(stage);
        }
        else
        {
            Debug.LogError("ステージファイル「" + (LevelController.now + 1) + "_" + (StageController.now + 1) + "」は存在しません");
        }
    }

    /// <summary>
    /// ステージレベルファイル(CSV)を読みだしてステージを作る
    /// </summary>
    /// <param name="path">ファイルパス</param>
    /// <returns>作成したステージ</returns>
    public Stage LoadStageData(string path)
    {
        // CSVファイルの読み込み
        TextAsset csv = Resources.Load(path) as TextAsset;

        // StringReaderによるテキストファイルのデータを読み込み
        StringReader reader = new StringReader(csv.text);

        /// 1行目にはレベル、ステージ、最小移動手数、マス数が記述されている。
        string line = reader.ReadLine();
        // The header row holds level, stage, minimum move count and field size, in that column
        // order.
        string[] cells = line.Split(',');
        // Stage is created through ScriptableObject.CreateInstance rather than with new.
        Stage stage = ScriptableObject.CreateInstance<Stage>();
        stage.level = int.Parse(cells[0]);
        stage.stage = int.Parse(cells[1]);
        stage.minMoveCount = int.Parse(cells[2]);
        stage.fieldSize = int.Parse(cells[3]);
        int size = stage.fieldSize;

        // 2行目は読み飛ばし、3行目以降にフィールドのマス情報が記述されている
        // 0は穴。16～21はミニブロック。負数は星の場所、8～11はゴール場所を表す。
        line = reader.ReadLine();
        cells = line.Split(',');
        // The row after the header is only read to step past it; the grid rows come next.
        int elementIndex = 0;
        int starIndex = 0;
        int answerNumber = 0;
        int holeCount = 0;  // 穴数
        int lockCount = 0;  // ミニブロック数
        bool isGoalLeft = false;
        bool isGoalDown = false;
        bool isGoalRight = false;
        bool isGoalUp = false;
        // The field is a flat size*size array, indexed as row*size+column with row 0 at the
        // bottom.
        stage.field = new int[size * size];
        // Star cells fill this three-slot array in the order they are read from the file.
        stage.starPosition = new int[3];
        // The file lists the top row first, so i counts down; with size 5 the first grid row is
        // i=4, and its cell at j=2 lands at index 22.
        for (int i = size - 1; i >= 0; --i) // 上段から序々に下に進む
        {
            line = reader.ReadLine();
            cells = line.Split(',');
            for (int j = 0; j < size; j++)
            {
                int element = int.Parse(cells[j]);
                // Holes (0) and mini blocks (16 to 21, or -16 to -21 when a star sits on them) are
                // counted for the Stage; other values are only stored.
                if (element == 0)
                {
                    holeCount++;
                }
                else if (element >= 16 && element <= 21)
                {
                    lockCount++;
                }
                else if (element <= -16 && element >= -21)
                {
                    lockCount++;
                }
                else if (element >= 8 && element <= 11)
                {
                    // The goal cell's index becomes the answer; if several goal cells appear, the
                    // last one read wins.
                    answerNumber = i * size + j;
                    // Each goal value sets exactly one direction and clears the other three: 8
                    // right, 9 left, 10 up, 11 down.
                    if (element == 8)
                    {
                        isGoalLeft = false;
                        isGoalDown = false;
                        isGoalRight = true;
                        isGoalUp = false;
                    }
                    else if (element == 9)
                    {
                        isGoalLeft = true;
                        isGoalDown = false;
                        isGoalRight = false;
                        isGoalUp = false;
                    }
                    else if (element == 10)
                    {
                        isGoalLeft = false;
                        isGoalDown = false;
                        isGoalRight = false;
                        isGoalUp = true;
                    }
                    else if (element == 11)
                    {
                        isGoalLeft = false;
                        isGoalDown = true;
                        isGoalRight = false;
                        isGoalUp = false;
                    }
                }

                elementIndex = i * size + j;
                // A negative cell marks a star on that tile; its absolute value is stored, so -17
                // stores 17, counts as a mini block and records a star position.
                if (element < 0)
                {
                    stage.field[elementIndex] = Mathf.Abs(element);
                    stage.starPosition[starIndex] = elementIndex;
                    starIndex++;
                }
                else
                {
                    stage.field[elementIndex] = element;
                }
            }
        }

        // 解をひとつだけ入れる
        stage.answers.Add(new Answer(answerNumber, isGoalLeft, isGoalDown, isGoalRight, isGoalUp));

        // The hole and mini block counts include cells that also carry a star.
        stage.holeCount = holeCount;
        stage.lockCount = lockCount;

        // 最終行には解をとくためのヒント情報が記述されている
        line = reader.ReadLine();
        // The last row holds hint cells such as "3-12" or "-3-12": a leading minus is removed and
        // the sign is not kept, then splitting on '-' gives ["3","12"], so startX is 1, startY is
        // 2 and the Hint receives 3.
        cells = line.Split(',');
        for (int i = 0; i < cells.Length; i++)
        {
            if (cells[i].Substring(0, 1).Equals("-"))
            {
                cells[i] = cells[i].Substring(1, cells[i].Length - 1);
            }
            string[] hint = cells[i].Split('-');
            // Each coordinate is taken as one character, so a coordinate must be a single digit.
            int startX = int.Parse(hint[1].Substring(0, 1));
            int startY = int.Parse(hint[1].Substring(1, 1));
            stage.hints.Add(new Hint(startX, startY, int.Parse(hint[0])));
        }
        return stage;
    }

    /// <summary>
    /// ステージ完了読み込み
    /// </summary>
    public void CompleteLoadStage()
    {
        // Clear-dialog stars start hidden and at 1.5 scale, so the star animations can shrink them
        // to 1 when they appear.
        foreach (var star in clearStars)
        {
            star.gameObject.SetActive(false);
            star.localScale = Vector3.one * 1.5f;
        }
        StartCoroutine(StartAnimation());
    }

    /// <summary>
    /// ステージ開始アニメーションコルーチン
    /// </summary>
    private IEnumerator StartAnimation()
    {
        // Park the banner at x = -10, wait about two frames so the move takes effect, then tween
        // it to x = 0 with an elastic ease.
        startAnimeObj.transform.position = new Vector3(-10, startAnimeObj.transform.position.y, startAnimeObj.transform.position.z);
        yield return new WaitForSeconds(Time.deltaTime * 2);
        iTween.MoveTo(startAnimeObj,
                      iTween.Hash(
                              "x",
                              0,
                              "time",
                              startAnimeSpeed,
                              "easetype",
                              iTween.EaseType.easeOutElastic
                          ));
        // The intro lasts about 2*startAnimeSpeed + startAnimeWaitTime; with speed 0.5 and wait 1
        // that is roughly 2 seconds after the short initial delay.
        yield return new WaitForSeconds(startAnimeSpeed);
        yield return new WaitForSeconds(startAnimeWaitTime);
        // The exit slide to x = 10 is linear, and the coroutine waits for it to finish before
        // enabling play.
        iTween.MoveTo(startAnimeObj,
                      iTween.Hash(
                              "x",
                              10,
                              "time",
                              startAnimeSpeed,
                              "easetype",
                              iTween.EaseType.linear
                          ));
        yield return new WaitForSeconds(startAnimeSpeed);

        // ヒント表示しているならヒント開始
        if (hintCont.showing)
        {
            hintCont.ShowHint();
        }

        // プレイ可能に
        GameObject[] blocks = GameObject.FindGameObjectsWithTag("MovableBlock");
        for (int i = 0; i < blocks.Length; i++)
        {
            Image image = blocks[i].GetComponent<Image>();
            image.raycastTarget = true;
        }
        eventSystem.enabled = true;
        // From here on OnApplicationPause may open the pause dialog after a long background stay.
        playing = true;
    }

    /// <summary>
    /// 星ゴールした時に呼ばれる
    /// </summary>
    public void CompleteGoal()
    {
        // Clearing playing stops the resume pause dialog from appearing during the goal sequence.
        SoundController.StopBGM(false);
        eventSystem.enabled = false;
        playing = false;
        StartCoroutine(GoalAnimation());
    }

    /// <summary>
    /// ゴールアニメーションコルーチン
    /// </summary>
    private IEnumerator GoalAnimation()
    {
        endAnimeObj.transform.position = new Vector3(-10, endAnimeObj.transform.position.y, endAnimeObj.transform.position.z);
        yield return new WaitForSeconds(Time.deltaTime * 2);
        iTween.MoveTo(endAnimeObj,
                      iTween.Hash(
                              "x",
                              0,
                              "time",
                              endAnimeSpeed,
                              "easetype",
                              iTween.EaseType.easeOutElastic
                          ));
        yield return new WaitForSeconds(endAnimeSpeed);
        // The completion sound plays once the slide-in has settled, before the hold time.
        SoundController.PlaySE(SEtype.Complete);
        yield return new WaitForSeconds(endAnimeWaitTime);
        // iTween's oncomplete calls StartBallAnime by name on the drag controller's GameObject
        // once the slide-out finishes, which hands control of the next step to that object.
        iTween.MoveTo(endAnimeObj,
                        iTween.Hash(
                                "x",
                                10,
                                "time",
                                endAnimeSpeed,
                                "easetype",
                                iTween.EaseType.linear,
                                "oncomplete",
                                "StartBallAnime",
                                "oncompletetarget",
                                dragCont.gameObject
                            ));
        yield return new WaitForSeconds(endAnimeSpeed);
    }

    /// <summary>
    /// クリアダイアログを開く前の処理
    /// </summary>
    public void OpenClearDialog()
    {
        // The banner is hidden and reloaded while the clear dialog is up; Next, Home and Replay
        // show it again.
        AdSwitcher.Banner.Hide();
        AdSwitcher.Banner.Load(false);
        // Input comes back on here so the clear dialog buttons respond.
        eventSystem.enabled = true;
        AnalyticsManager.ViewScreen("GameClear-" + (LevelController.now + 1) + "-" + (StageController.now + 1));
        dragCont.ballObj.gameObject.SetActive(false);

        // True once a review or hint dialog is queued; in that case the star animation and the
        // rectangle ad wait for that dialog's close callback instead of starting now.
        bool isReviewDialogOpened = false;
        // Save only when this run beats the stored count; thisGameCount is the star total for this
        // run and an unplayed stage holds -1, so a first clear with 0 stars still records 0 and
        // counts as new.
        if (SaveController.player.stars[LevelController.now * 100 + StageController.now] < StarHitter.thisGameCount)
        {
            Log.D("stars(" + SaveController.player.stars[LevelController.now * 100 + StageController.now] + ")[" + LevelController.now * 100 + StageController.now + "]");
            bool isNew = SaveController.player.stars[LevelController.now * 100 + StageController.now] == -1;
            SaveController.player.stars[LevelController.now * 100 + StageController.now] = StarHitter.thisGameCount;
            int sum = 0;
            int sum2 = 0;
            // Recount across 20 levels of 100 stages: sum is all stars, sum2 is stars in the
            // current level, and allClear counts stages with at least one star.
            allClear = 0;
            for (int i = 0; i < 20; i++)
            {
                for (int u = i * 100; u < (i * 100) + 100; u++)
                {
                    if (SaveController.player.stars[u] > 0)
                    {
                        sum += SaveController.player.stars[u];
                        if (i == LevelController.now)
                        {
                            sum2 += SaveController.player.stars[u];
                        }
                        allClear++;
                    }
                }
            }
            // The total star count across all levels is reported as the ranking score.
            RankingUtility.ReportScore(sum);

            // 星が100以上・最終レベルじゃなく・今まで開いてなかったなら
            if (sum2 >= 100 && LevelController.now < 19 && SaveController.player.levelOpen[LevelController.now + 1] == false)
            {
                SaveController.player.levelOpen[LevelController.now + 1] = true;

                string title = LocalizationManager.Instance.GetText("clear_dialog2_title");
                // The next level's 1-based number is now+2, so finishing the unlock in level index
                // 0 shows "2".
                string message = string.Format(LocalizationManager.Instance.GetText("clear_dialog2_text"), LevelController.now + 2) + "\n\n" + LocalizationManager.Instance.GetText("clear_dialog_text");

                // レビューしてなかったらダイアログ表示
                if (SaveController.player.isReview == false)
                {
                    reviewLogAction = "LevelOpen";
                    StartCoroutine(ShowReviewDialog(title, message));
                    isReviewDialogOpened = true;
                }
            }

            // Save right after updating the stars and any unlock, before any dialog can change the
            // flow.
            SaveController.Save();

            // レベルクリア時の
            if (!SaveController.player.isReview && sum2 == 300)
            {
                string title = LocalizationManager.Instance.GetText("clear_dialog1_title");
                string message = string.Format(LocalizationManager.Instance.GetText("clear_dialog1_text"), LevelController.now + 1)
                                 + "\n\n"
                                 + LocalizationManager.Instance.GetText("clear_dialog_text");

                reviewLogAction = "StarComplete";

                // レビューしてなかったらダイアログ表示
                StartCoroutine(ShowReviewDialog(title, message));
                isReviewDialogOpened = true;
            }

            // ヒント付き星3ステージ
            if (isNew && HintStage.IsHintStage(StageController.now + 1))
            {
                SaveController.player.hintNum++;
                SaveController.Save();
                hintCont.UpdateHintNum();

                // If a review dialog is queued, the hint dialog waits until that dialog is closed;
                // otherwise it opens after its own short delay.
                if (isReviewDialogOpened)
                {
                    onReviewDialogClose = delegate()
                    {
                        StartCoroutine(ShowGetHintDialog());
                    };
                }
                else
                {
                    StartCoroutine(ShowGetHintDialog());
                }

                // Closing the hint dialog is what starts the delayed star animation and the
                // rectangle ad.
                onGetHintDialogClose = delegate()
                {
                    StartCoroutine(StarAnimation2());
                    AdSwitcher.Rectangle.Show();
                };
                // Marking a dialog as opened suppresses the request review dialog and the
                // immediate star animation further down.
                isReviewDialogOpened = true;
            }
            else if (isReviewDialogOpened)
            {
                onReviewDialogClose = delegate()
                {
                    StartCoroutine(StarAnimation2());
                    AdSwitcher.Rectangle.Show();
                };
            }
        }
        else
        {
            // When the run does not improve the record nothing is saved; allClear is only
            // recounted for the interstitial checks.
            allClear = 0;
            for (int i = 0; i < 20; i++)
            {
                for (int u = i * 100; u < (i * 100) + 100; u++)
                {
                    if (SaveController.player.stars[u] > 0)
                    {
                        allClear++;
                    }
                }
            }
        }

        // RemoteSettings supplies the number of starred stages needed before interstitials start
        // (3 by default); when interstitial_before_dialog is set, the ad shows now and
        // showNextInterstitial later skips its own.
        int start_stage = RemoteSettings.GetInt("next_interstitial_start_stage", 3);
        if (allClear >= start_stage &&
            RemoteSettings.GetBool("interstitial_before_dialog", false))
        {
            AdSwitcher.InterstitialNext.Show();
        }

        RankingUtility.ReportProgress();

        // The review request opens only if the player has not reviewed, no other dialog is queued,
        // and this stage is in the remote review list.
        if (!SaveController.player.isReview &&
            !isReviewDialogOpened &&
            isReviewDialogStage(StageController.now))
        {
            string title = LocalizationManager.Instance.GetText("clear_dialog3_title");
            string message = LocalizationManager.Instance.GetText("clear_dialog3_text")
                             + "\n\n"
                             + LocalizationManager.Instance.GetText("clear_dialog_text");
            reviewLogAction = "Request";

            // レビューしてなかったらダイアログ表示
            StartCoroutine(ShowReviewDialog(title, message));
            isReviewDialogOpened = true;

            onReviewDialogClose = delegate()
            {
                StartCoroutine(StarAnimation2());
                AdSwitcher.Rectangle.Show();
            };
        }

        // 0 stars show NICE, 1 GOOD, 2 GREAT, and any other count PERFECT.
        clearText.text = (StarHitter.thisGameCount == 0) ? "NICE" : (StarHitter.thisGameCount == 1) ? "GOOD" : (StarHitter.thisGameCount == 2) ? "GREAT" : "PERFECT";

        if (isReviewDialogOpened == false)
        {
            StartCoroutine(StarAnimation());
        }

        clearText.color = ColorList.LevelColor[LevelController.now];
        clearImg.color = ColorList.LevelColor[LevelController.now];
        // Level index 19 with stage index 99 is the final stage, so it has no Next button.
        if (LevelController.now == 19 && StageController.now == 99)
        {
            clearNextButton.gameObject.SetActive(false);
        }
        else
        {
            clearNextButton.gameObject.SetActive(true);
        }
        clearDialog.SetActive(true);

        // The rectangle ad shows here only when no dialog is queued; otherwise a close callback
        // shows it.
        if (!isReviewDialogOpened)
        {
            AdSwitcher.Rectangle.Show();
        }
    }

    private bool isReviewDialogStage(int stage)
    {
        // The stage list is a JSON array from RemoteSettings, parsed with MiniJSON and compared
        // against the 1-based stage, so stage index 9 matches the default entry 10.
        string stagesStr = RemoteSettings.GetString("review_dialog_stages", "[5,10,25,50,75,100]");
        var stages = Json.Deserialize(stagesStr) as List<object>;
        foreach (var item in stages)
        {
            // Each parsed number is turned back into text and parsed as an int, whatever numeric
            // type the parser returned.
            int st = int.Parse(item.ToString());
            if (st == stage + 1)
            {
                return true;
            }
        }
        return false;
    }

    private IEnumerator ShowReviewDialog(string title, string message)
    {
        // The clear buttons are disabled while the dialog is pending; OpenReviewDialog re-enables
        // them after the 0.3 second delay.
        clearNextButton.enabled = false;
        clearHomeButton.enabled = false;
        clearRetryButton.enabled = false;
        clearShareButton.enabled = false;
        // Button labels are localized each time the dialog is about to open.
        reviewDialog.transform.FindChild("ReviewButton").FindChild("Text").GetComponent<Text>().text = LocalizationManager.Instance.GetText("level_dialog_button_review");
        reviewDialog.transform.FindChild("CancelButton").FindChild("Text").GetComponent<Text>().text = LocalizationManager.Instance.GetText("level_dialog_button_cancel");
        yield return new WaitForSeconds(0.3f);
        OpenReviewDialog(title, message);
    }

    private IEnumerator ShowGetHintDialog()
    {
        // Same pattern as ShowReviewDialog: block the clear buttons, wait 0.3 seconds, then
        // OpenGetHintDialog re-enables them.
        clearNextButton.enabled = false;
        clearHomeButton.enabled = false;
        clearRetryButton.enabled = false;
        clearShareButton.enabled = false;
        yield return new WaitForSeconds(0.3f);
        OpenGetHintDialog();
    }

    private IEnumerator StarAnimation()
    {
        float py = clearStars[0].transform.position.y;
        float pz = clearStars[0].transform.position.z;

        SoundController.PlaySE(SEtype.Clear);

        // Earned stars are spread horizontally: one at 0, two at -125 and 125, three at -250, 0
        // and 250 local x.
        switch (StarHitter.thisGameCount)
        {
            // 1つ星
            case 1:
                clearStars[0].transform.localPosition = new Vector3(0, py, pz);

                break;
            // 2つ星
            case 2:
                clearStars[0].transform.localPosition = new Vector3(-125, py, pz);
                clearStars[1].transform.localPosition = new Vector3(125, py, pz);
                break;
            // 3つ星
            case 3:
                clearStars[0].transform.localPosition = new Vector3(-250, py, pz);
                clearStars[1].transform.localPosition = new Vector3(0, py, pz);
                clearStars[2].transform.localPosition = new Vector3(250, py, pz);
                break;
        }

        // Each earned star is shown and scaled from 1.5 to 1 over starAnimeSpeed, one after
        // another; with 0 stars the sound plays and no star appears.
        for (int i = 0; i < 3; i++)
        {
            if (StarHitter.thisGameCount >= (i + 1))
            {
                clearStars[i].gameObject.SetActive(true);
                iTween.ScaleTo(clearStars[i].gameObject, Vector3.one, starAnimeSpeed);
                yield return new WaitForSeconds(starAnimeSpeed);
            }
        }
    }

    private IEnumerator StarAnimation2()
    {
        float py = clearStars[0].transform.position.y;
        float pz = clearStars[0].transform.position.z;

        // Unlike StarAnimation, this version waits 0.5 seconds first, because it starts from a
        // dialog close callback.
        yield return new WaitForSeconds(0.5f);

        SoundController.PlaySE(SEtype.Clear);

        switch (StarHitter.thisGameCount)
        {
            // 1つ星
            case 1:
                clearStars[0].transform.localPosition = new Vector3(0, py, pz);

                break;
            // 2つ星
            case 2:
                clearStars[0].transform.localPosition = new Vector3(-125, py, pz);
                clearStars[1].transform.localPosition = new Vector3(125, py, pz);
                break;
            // 3つ星
            case 3:
                clearStars[0].transform.localPosition = new Vector3(-250, py, pz);
                clearStars[1].transform.localPosition = new Vector3(0, py, pz);
                clearStars[2].transform.localPosition = new Vector3(250, py, pz);
                break;
        }

        for (int i = 0; i < 3; i++)
        {
            if (StarHitter.thisGameCount >= (i + 1))
            {
                clearStars[i].gameObject.SetActive(true);
                iTween.ScaleTo(clearStars[i].gameObject, Vector3.one, starAnimeSpeed);
                yield return new WaitForSeconds(starAnimeSpeed);
            }
        }
    }

    /// <summary>
    /// レビューダイアログを開く
    /// </summary>
    /// <param name="title">タイトル文言</param>
    /// <param name="message">メッセージ文言</param>
    private void OpenReviewDialog(string title, string message)
    {
        // Re-enable the clear buttons that ShowReviewDialog disabled during its delay.
        clearNextButton.enabled = true;
        clearHomeButton.enabled = true;
        clearRetryButton.enabled = true;
        clearShareButton.enabled = true;

        reviewTitle.text = title;
        reviewMessage.text = message;
        reviewDialog.SetActive(true);
    }

    private void OpenGetHintDialog()
    {
        clearNextButton.enabled = true;
        clearHomeButton.enabled = true;
        clearRetryButton.enabled = true;
        clearShareButton.enabled = true;
        getHintDialog.SetActive(true);

        // The message is formatted with hintNum after the increment in OpenClearDialog, so it
        // shows the new total.
        string format = LocalizationManager.Instance.GetText("increased_hint_message");
        string message = string.Format(format, SaveController.player.hintNum);
        getHintMessage.text = message;

        SoundController.PlaySE(SEtype.Star);
    }

    /// <summary>
    /// リトライボタンが押された時
    /// <param name="isAd">リワード広告を見るかどうか</param>
    /// </summary>
    public void PushRetry(bool isAd)
    {
        // Input and play stop, the hint coroutine is cancelled and the clear dialog closes before
        // a reset load, which keeps the BGM playing and the original startTime.
        eventSystem.enabled = false;
        playing = false;
        hintCont.CancelHintCoroutine();
        AdSwitcher.Rectangle.Hide();
        AdSwitcher.Rectangle.Load(false);
        clearDialog.SetActive(false);
        StageLoad(false, true);
    }

    /// <summary>
    /// リプレイボタンが押された時
    /// <param name="isAd">リワード広告を見るかどうか</param>
    /// </summary>
    public void PushReplay(bool isAd)
    {
        // A full reload with BGM: StageLoad disables input, resets hints and the counters and logs
        // a new play.
        hintCont.CancelHintCoroutine();
        AdSwitcher.Banner.Show();
        AdSwitcher.Rectangle.Hide();
        AdSwitcher.Rectangle.Load(false);
        clearDialog.SetActive(false);
        StageLoad(true, false);
        GoogleAnalyticsV4.instance.LogEvent("Clear", "Restart", string.Empty, 1);
    }

    /// <summary>
    /// ポーズボタンが押された時
    /// ポーズダイアログを開くかどうか
    /// </summary>
    public void PushPauseDialog(bool isOpen)
    {
        // Labels are relocalized on every open and close.
        pauseDialog.transform.FindChild("ResumeButton").FindChild("Text").GetComponent<Text>().text = LocalizationManager.Instance.GetText("game_pause_resume");
        pauseDialog.transform.FindChild("StageSelectButton").FindChild("Text").GetComponent<Text>().text = LocalizationManager.Instance.GetText("game_pause_stage");
        pauseDialog.transform.FindChild("HomeButton").FindChild("Text").GetComponent<Text>().text = LocalizationManager.Instance.GetText("game_pause_home");
        pauseDialog.SetActive(isOpen);

        // Closing runs any pending close action once and then clears it, so it cannot run again on
        // a later close.
        if (!isOpen && onPauseDialogClose != null)
        {
            onPauseDialogClose();
            onPauseDialogClose = null;
        }
    }

    /// <summary>
    /// ステージセレクトボタンが押された時
    /// </summary>
    public void PushGotoStageSelect(bool sendAnalytics = true)
    {
        // ExitStage receives the seconds since the last fresh load; PushNext passes false to skip
        // it.
        if (sendAnalytics)
        {
            AnalyticsManager.ExitStage(LevelController.now + 1, StageController.now + 1, Time.time - startTime);
        }
        // This flag is set before the fade to the Index scene.
        LevelController.isAutoGotoStage = true;
        Fade.LoadScene("Index");
    }

    /// <summary>
    /// ホームボタンが押された時
    /// クリア時ならisClearはtrueになる
    /// </summary>
    public void PushHome(bool isClear)
    {
        // A clear-screen exit drops the rectangle ad; an exit from play reports ExitStage instead.
        AdSwitcher.Banner.Show();
        if (isClear)
        {
            AdSwitcher.Rectangle.Hide();
            AdSwitcher.Rectangle.Load(false);
        }
        else
        {
            // ExitStage
            AnalyticsManager.ExitStage(LevelController.now + 1, StageController.now + 1, Time.time - startTime);
        }
        // The scene change waits first for the fade-out and then for the interstitial to close;
        // only then does Index load and the fade come back in.
        Fade.Out().AddOnFadeOutComplete((fade) =>
        {
            AdSwitcher.InterstitialTopReturn.SetAdClosedHandler((config, isClick, isSkip) =>
            {
                SceneManager.LoadScene("Index");
                fade.In();
            });
            AdSwitcher.InterstitialTopReturn.Show();
        });
        if (isClear)
        {
            GoogleAnalyticsV4.instance.LogEvent("Clear", "Home", string.Empty, 1);
        }
    }

    /// <summary>
    /// ネクストボタンが押された時
    /// </summary>
    public void PushNext()
    {
        AdSwitcher.Banner.Show();
        GoogleAnalyticsV4.instance.LogEvent("Clear", "Next", string.Empty, 1);

        // レベルセレクト遷移フラグ
        bool isLevelSelect = false;

        // 次のステージデータを得る
        if (StageController.now == 99) // ステージが最後まで行ってたら
        {
            // The stage index wraps to 0 before the level checks, so it is already 0 when the
            // player is sent to stage select.
            StageController.now = 0;
            if (LevelController.now == 19) // 現レベルが最終レベルなら
            {
                // After the final level the player goes to stage select instead of a next stage.
                PushGotoStageSelect(false);
                isLevelSelect = true;
            }
            else if (!SaveController.player.levelOpen[LevelController.now + 1]) // 次のレベルが開放されてないなら
            {
                PushGotoStageSelect(false);
                isLevelSelect = true;
            }
            else
            {
                LevelController.now++;
            }
        }
        else
        {
            StageController.now++;
        }

        // The rectangle ad is hidden and reloaded on every path, including the stage select ones.
        AdSwitcher.Rectangle.Hide();
        AdSwitcher.Rectangle.Load(false);

        // A stage select scene change has already started, so no stage is loaded here.
        if (isLevelSelect)
        {
            return;
        }

        // Below the threshold the next stage loads behind a plain fade; at or above it an
        // interstitial may come first.
        int start_stage = RemoteSettings.GetInt("next_interstitial_start_stage", 3);
        if (allClear >= start_stage)
        {
            showNextInterstitial(() =>
            {
                clearDialog.SetActive(false);
                StageLoad(true, false);
            });
        }
        else
        {
            fadeOutIn(() =>
            {
                clearDialog.SetActive(false);
                StageLoad(true, false);
            });
        }
    }

    private void showNextInterstitial(Action callback)
    {
        // If OpenClearDialog already showed the interstitial, the next stage loads at once with no
        // fade; otherwise it loads while the screen is faded out, after the ad closes.
        if (RemoteSettings.GetBool("interstitial_before_dialog", false))
        {
            callback();
        }
        else
        {
            Fade.Out().AddOnFadeOutComplete((fade) =>
            {
                // Ad clicks are reported with the next stage's 1-based numbers, since the indices
                // have already advanced.
                AdSwitcher.InterstitialNext.SetAdClickedHandler((config) =>
                {
                    AnalyticsManager.InterstitialClicked(LevelController.now + 1, StageController.now + 1);
                });
                AdSwitcher.InterstitialNext.SetAdClosedHandler((config, isClick, isSkip) =>
                {
                    callback();
                    fade.In();
                });
                AdSwitcher.InterstitialNext.Show();
            });
        }
    }

    private void fadeOutIn(Action callback)
    {
        // The callback runs while the screen is fully faded out, so the dialog closing and the
        // stage rebuild are hidden.
        Fade.Out().AddOnFadeOutComplete((fade) =>
        {
            callback();
            fade.In();
        });
    }

    /// <summary>
    /// レビューボタンが押された時
    /// </summary>
    public void PushReview()
    {
        SoundController.PlaySE(SEtype.Select);
        // The review API is told whether the dialog title matches LEVEL2_OPEN_TITLE.
        ReviewAPIController.OpenReview(reviewTitle.text == LEVEL2_OPEN_TITLE);
        // The logged action is whatever OpenClearDialog set when it queued the dialog.
        GoogleAnalyticsV4.instance.LogEvent("ReviewDialog", reviewLogAction, string.Empty, 1);
    }

    /// <summary>
    /// シェアボタンが押された時
    /// </summary>
    public void PushShare()
    {
        // The localized format takes the 1-based level, the 1-based stage, the share URL and the
        // image URL, in that order.
        string shareMsg = string.Format(LocalizationManager.Instance.GetText("clear_share"), LevelController.now + 1, StageController.now + 1, SHARE_URL, SHARE_IMAGE);
        SocialConnector.Share(shareMsg);
        GoogleAnalyticsV4.instance.LogEvent("Clear", "Share", string.Empty, 1);
    }

    /// <summary>
    /// レビューダイアログ閉じるボタンを押した時
    /// </summary>
    public void PushReviewClose()
    {
        SoundController.PlaySE(SEtype.Select);
        // Close callbacks run once and are cleared, so a later close does not start the star
        // animation or the ad twice.
        if (onReviewDialogClose != null)
        {
            onReviewDialogClose();
            onReviewDialogClose = null;
        }
    }

    /// <summary>
    /// ヒントのダイアログ閉じるボタンを押した時
    /// </summary>
    public void PushGetHintDialogClose()
    {
        SoundController.PlaySE(SEtype.Select);
        if (onGetHintDialogClose != null)
        {
            // Runs the queued step, usually the delayed star animation and the rectangle ad, then
            // clears it.
            onGetHintDialogClose();
            onGetHintDialogClose = null;
        }
    }
}
