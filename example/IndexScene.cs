// The "Index" scene (title, level select, stage select, login bonus, free hint) and the level and stage buttons.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Scenes
{
    static void Index()
    {
        Ui.Add<Camera>(new GameObject("Main Camera")).tag = "MainCamera";
        Ui.Add<EventSystem>(new GameObject("EventSystem"));
        Ui.Add<SaveController>(new GameObject("SaveController"));
        Ui.Add<ColorList>(new GameObject("ColorList"), "levelColors",
            Enumerable.Range(0, 20).Select(i => new Color(i / 20f, 0.5f, 1f - i / 20f)).ToArray());
        var sound = new GameObject("SoundSource");
        Ui.Add<SoundController>(sound, "bgmTop", new AudioClip("bgm_top"), "bgmGame", new[] { new AudioClip("bgm_game1"), new AudioClip("bgm_game2") });
        foreach (var name in new[] { "BGM" }.Concat(Enumerable.Range(0, Enum.GetValues(typeof(SEtype)).Length).Select(i => "SE" + i)))
            Ui.Add<AudioSource>(Ui.Node(name, sound));
        var debugItem = Ui.Node("DebugItem");
        Ui.Add<DebugItem>(debugItem);
        Ui.Add<VersionText>(Ui.Label(null, "VersionText", "v" + Application.version).gameObject);

        var canvas = Ui.Node("Canvas");
        Ui.Add<SetMainCamera>(canvas, "canvas", Ui.Add<Canvas>(canvas));
        var index = Ui.Add<IndexController>(canvas);
        var level = Ui.Add<LevelController>(canvas);
        var stage = Ui.Add<StageController>(canvas);

        // タイトル
        var title = Ui.Node("Title", canvas);
        var start = Ui.Button(title, "Start", level.PushOpen, "START");
        Ui.Add<ButtonDown>(start.gameObject, "onDownComponents", new System.Collections.Generic.List<RectTransform> { (RectTransform)start.transform.Find("Text") }, "distance", new Vector2(0, -6));
        var soundButton = Ui.Button(title, "Sound", index.PushSound);
        Ui.Button(title, "Share", index.PushSocialBtn);
        Ui.Button(title, "Ranking", index.PushRanking);
        Ui.Button(title, "Achievement", index.PushAchivement);
        Ui.Button(title, "Store", index.PushStore);
        var recommend = Ui.Button(title, "RecommendApps", index.PushRecommendApps);
        var ball = Ui.Picture(title, "Ball", "ball").gameObject;

        var update = Ui.Node("UpdateDialog", canvas, false);
        Ui.Add<LocalizeText>(Ui.Label(update, "Title").gameObject, "localizeKey", "update_title");
        Ui.Add<LocalizeText>(Ui.Label(update, "Message").gameObject, "localizeKey", "update_message");
        Ui.Button(update, "UpdateReview", index.PushReview);
        Ui.Button(update, "UpdateRecommendApps", index.PushRecommendApps);
        Ui.Button(update, "UpdateClose", index.PushCloseUpdateDialog);

        // ログインボーナス
        var bonus = Ui.Node("LoginBonus", canvas);
        var bonusDialog = Ui.Node("LoginBonusDialog", bonus, false);
        Ui.Add<LocalizeText>(Ui.Label(bonusDialog, "Title").gameObject, "localizeKey", "login_bonus_title");
        var days = Enumerable.Range(1, 7).Select(day => {
            var node = Ui.Node("Day" + day, bonusDialog);
            var hintRect = Ui.Picture(node, "HintRect");
            return Ui.Add<LoginBonusDay>(node, "day", day, "dayText", Ui.Label(node, "DayText"), "addHintNumText", Ui.Label(node, "AddHintNum"),
                "hintRectImage", hintRect, "presentRT", Ui.Picture(node, "Present", "present").transform,
                "hintRT", Ui.Picture(node, "Hint", "hint", false).transform, "particle", Ui.Add<ParticleSystem>(Ui.Node("Particle", node, false)));
        }).ToList();
        var bonusClose = Ui.Button(bonusDialog, "LoginBonusClose", null, "OK", false);
        var bonusController = Ui.Add<LoginBonusController>(bonus, "loginBonusDays", days, "closeButton", bonusClose.gameObject, "dialog", bonusDialog);
        bonusClose.onClick.AddListener(bonusController.Close);

        // 無料ヒント（おすすめアプリを見た時）
        var niceDialog = Ui.Node("NiceCheckDialog", canvas, false);
        Ui.Button(niceDialog, "NiceCheckClose", () => niceDialog.SetActive(false), "OK");
        Ui.Add<NiceCheckController>(Ui.Node("NiceCheck", canvas), "badge", Ui.Picture(recommend.gameObject, "Badge", "badge", false).gameObject,
            "dialog", niceDialog, "messageText", Ui.Label(niceDialog, "NiceCheckMessage"));

        // レベル選択
        var levelObj = Ui.Node("Level", canvas, false);
        var levelScroll = Ui.Add<ScrollRectEx>(Ui.Node("LevelScroll", levelObj));
        Ui.Button(levelObj, "LevelBack", () => levelObj.SetActive(false));
        Ui.Button(debugItem, "DebugOpenLevel", level.Debug_OpenLevel);
        Ui.Button(debugItem, "DebugConsumeAllProducts", () => IAPManager.Instance.Debug_ConsumeAllProducts());
        var reviewDialog = Ui.Node("ReviewDialog", canvas, false);
        Ui.Button(reviewDialog, "Level2Review", () => { level.PushReview(); reviewDialog.SetActive(false); });
        Ui.Button(reviewDialog, "ReviewCancel", () => reviewDialog.SetActive(false));
        var lockDialog = Ui.Node("LockDialog", canvas, false);
        Ui.Label(lockDialog, "Title");
        var buy = Ui.Button(lockDialog, "BuyButton", null, "");
        Ui.Button(lockDialog, "CancelButton", () => lockDialog.SetActive(false), "");
        Ui.Button(lockDialog, "ReviewButton", () => { lockDialog.SetActive(false); reviewDialog.SetActive(true); });
        var loading = Ui.Node("Loading", canvas, false);
        Ui.Add<Indicator>(Ui.Picture(loading, "Indicator", "indicator").gameObject);
        Ui.Set(level, "levelObj", levelObj);
        Ui.Set(level, "totalStarTxt", Ui.Label(levelObj, "TotalStar"));
        Ui.Set(level, "allCompleteTrophyImg", Ui.Picture(levelObj, "Trophy", "trophy"));
        Ui.Set(level, "levelBtnObj", Resources.Load<GameObject>("LevelButton"));
        Ui.Set(level, "levelBtnParent", Ui.Node("LevelContent", levelScroll.gameObject).transform);
        Ui.Set(level, "reviewDialog", reviewDialog);
        Ui.Set(level, "lockDialog", lockDialog);
        Ui.Set(level, "lockDialogMessage", Ui.Label(lockDialog, "Message"));
        Ui.Set(level, "unlockPrice", Ui.Add<IAPProductPrice>(Ui.Node("Price", buy.gameObject), "text", Ui.Label(buy.gameObject, "PriceText"),
            "autoStart", false, "productCategory", IAPManager.ProductCategory.UnlockLevel));
        Ui.Set(level, "loading", loading);

        // ステージ選択
        var stageObj = Ui.Node("Stage", canvas, false);
        var stageScroll = Ui.Add<ScrollRectEx>(Ui.Node("StageScroll", stageObj));
        Ui.Button(stageObj, "StageBack", () => stageObj.SetActive(false));
        Ui.Button(debugItem, "DebugClearStage1", stage.Debug_ClearStage1);
        Ui.Button(debugItem, "DebugClearStage10", stage.Debug_ClearStage10);
        Ui.Set(stage, "stageObj", stageObj);
        Ui.Set(stage, "headerImg", Ui.Picture(stageObj, "Header"));
        Ui.Set(stage, "levelTxt", Ui.Label(stageObj, "StageLevel"));
        Ui.Set(stage, "totalStarTxt", Ui.Label(stageObj, "StageTotalStar"));
        Ui.Set(stage, "allCompleteTrophyImg", Ui.Picture(stageObj, "StageTrophy", "trophy"));
        Ui.Set(stage, "stageBtnObj", Resources.Load<GameObject>("StageButton"));
        Ui.Set(stage, "stageBtnParent", Ui.Node("StageContent", stageScroll.gameObject).transform);
        Ui.Set(stage, "notryTextColor", new Color(0.3f, 0.3f, 0.3f));
        Ui.Set(stage, "starSprites", Enumerable.Range(0, 4).Select(i => new Sprite("star" + i)).ToArray());

        Ui.Set(index, "updateDialog", update);
        Ui.Set(index, "gameCenterDialog", Ui.Node("GameCenterDialog", canvas, false));
        Ui.Set(index, "loginBonusController", bonusController);
        Ui.Set(index, "animationBallObj", ball);
        Ui.Set(index, "soundBtnImage", soundButton.image);
        Ui.Set(index, "soundBtnSprites", new[] { new Sprite("sound_off"), new Sprite("sound_on") });
    }

    static void IndexPrefabs()
    {
        Host.RegisterPrefab("LevelButton", () => {
            var button = SelectButton("LevelButton", "isLevelSelectButton");
            Ui.Label(button, "LevelText");
            var locked = Ui.Node("locked", button);
            Ui.Picture(locked, "lock", "lock");
            Ui.Label(locked, "Text", "LOCK");
            var progress = Ui.Node("progress", button);
            Ui.Picture(progress, "star", "star");
            Ui.Label(progress, "Text");
            Ui.Picture(button, "complete", "complete");
            return button;
        });
        Host.RegisterPrefab("StageButton", () => {
            var button = SelectButton("StageButton", "isStageSelectButton");
            Ui.Label(button, "StageText");
            Ui.Picture(button, "StageImage", "stage_lock");
            Ui.Picture(button, "HintStageBadgeImage", "hint_badge");
            return button;
        });
    }

    static GameObject SelectButton(string name, string kind)
    {
        var button = Ui.Node(name);
        Ui.Add<Image>(button).color = new Color(0.6f, 0.6f, 0.6f);
        Ui.Add<Button>(button);
        Ui.Add<ButtonContentDown>(button, kind, true);
        return button;
    }
}
