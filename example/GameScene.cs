// The "Game" scene (header, field with its ball, hint buttons, pause, clear, review, hint and video dialogs)
// and the prefabs Blocks/1..21 and Hints/1..15.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Scenes
{
    // World units per canvas pixel: a 4x4 cell (233 px) is DragController's one-cell move of 1.15.
    const float CanvasScale = 1.15f / 233f;

    // Path openings (Top, Bottom, Right, Left) of block ids 1..11; goals 12-15 open as 8-11, fixed 16-21 as 1-6.
    static readonly string[] Openings = { "", "TB", "RL", "RB", "LB", "TR", "TL", "", "R", "L", "T", "B" };

    static void Game()
    {
        Ui.Add<Camera>(new GameObject("Main Camera")).tag = "MainCamera";
        var events = Ui.Add<EventSystem>(new GameObject("EventSystem"));
        var canvas = Ui.Node("Canvas");
        canvas.transform.localScale = Vector3.one * CanvasScale;
        Ui.Add<SetMainCamera>(canvas, "canvas", Ui.Add<Canvas>(canvas));
        var game = Ui.Add<GameController>(canvas, "startAnimeSpeed", 0.2f, "startAnimeWaitTime", 0.3f,
            "endAnimeSpeed", 0.3f, "endAnimeWaitTime", 0.5f, "starAnimeSpeed", 0.2f);
        var hint = Ui.Add<HintController>(canvas, "hintAnimeSpeed", 0.5f, "eventSystem", events);

        var header = Ui.Picture(canvas, "Header", "header");
        var pauseButton = Ui.Button(header.gameObject, "PauseButton", () => game.PushPauseDialog(true));

        // The field: blocks are laid under "Field" (DragController), the ball and flying blocks under "Board".
        var board = Ui.Picture(canvas, "Board", "board4x4").gameObject;
        var ball = Ui.Picture(board, "Ball", "ball", false).gameObject;
        Ui.Add<BallHitter>(ball);
        Ui.Add<BoxCollider2D>(ball, "size", new Vector2(100, 100)).enabled = false;
        var drag = Ui.Add<DragController>(Ui.Node("Field", board), "gameCont", game, "startBlockAnimeSpeed", 0.05f,
            "goalBallAnimeSpeed", 4f, "sprite4x4", new Sprite("board4x4"), "sprite5x5", new Sprite("board5x5"),
            "ballObj", ball.GetComponent<BoxCollider2D>(), "pauseButton", pauseButton);

        var footer = Ui.Node("Footer", canvas);
        var reset = Ui.Button(footer, "ResetButton", () => { drag.ResetStage(); hint.PushCancel(true); });
        var hintButton = Ui.Button(footer, "HintButton", hint.PushHintButton);
        var videoHintButton = Ui.Button(footer, "VideoHintButton", hint.PushVideoHintButton);
        Ui.Set(drag, "replayButton", reset);
        Ui.Set(drag, "hintButton", hintButton);

        var movie = Ui.Node("MovieDialog", canvas, false);
        Ui.Label(movie, "Title");
        Ui.Label(movie, "Message");
        Ui.Button(movie, "ReviewButton", hint.PushDo, "");
        Ui.Button(movie, "CancelButton", () => { movie.SetActive(false); hint.PushCancel(false); }, "");
        Ui.Set(hint, "dragCont", drag);
        Ui.Set(hint, "hintButton", hintButton);
        Ui.Set(hint, "videoHintButton", videoHintButton);
        Ui.Set(hint, "hintNumText", Ui.Label(hintButton.gameObject, "HintNum"));
        Ui.Set(hint, "hintAnimeObj", Ui.Picture(board, "HintAnime", "hint_frame", false).gameObject);
        Ui.Set(hint, "movieDialog", movie);

        var pause = Ui.Node("PauseDialog", canvas, false);
        Ui.Button(pause, "ResumeButton", () => game.PushPauseDialog(false), "");
        Ui.Button(pause, "StageSelectButton", () => game.PushGotoStageSelect(), "");
        Ui.Button(pause, "HomeButton", () => game.PushHome(false), "");

        var clear = Ui.Node("ClearDialog", canvas, false);
        Ui.Set(game, "clearImg", Ui.Picture(clear, "ClearImage", "clear"));
        Ui.Set(game, "clearText", Ui.Label(clear, "ClearText"));
        Ui.Set(game, "clearStars", Enumerable.Range(0, 3).Select(i => Ui.Picture(clear, "ClearStar" + i, "star").transform).ToArray());
        Ui.Set(game, "clearNextButton", Ui.Button(clear, "NextButton", game.PushNext));
        Ui.Set(game, "clearRetryButton", Ui.Button(clear, "RetryButton", () => game.PushRetry(false)));
        Ui.Button(clear, "ReplayButton", () => game.PushReplay(false));
        Ui.Set(game, "clearHomeButton", Ui.Button(clear, "HomeButton", () => game.PushHome(true)));
        Ui.Set(game, "clearShareButton", Ui.Button(clear, "ShareButton", game.PushShare));

        var review = Ui.Node("ReviewDialog", canvas, false);
        Action closeReview = () => { review.SetActive(false); game.PushReviewClose(); };
        Ui.Button(review, "ReviewButton", () => { game.PushReview(); closeReview(); }, "");
        Ui.Button(review, "CancelButton", closeReview, "");
        var getHint = Ui.Node("GetHintDialog", canvas, false);
        Ui.Button(getHint, "CloseButton", () => { getHint.SetActive(false); game.PushGetHintDialogClose(); });

        // The "start" and "complete" banners wait off screen on the left.
        var startAnime = Ui.Picture(canvas, "StartAnime", "stage_start").gameObject;
        var endAnime = Ui.Picture(canvas, "EndAnime", "stage_complete").gameObject;
        startAnime.transform.position = endAnime.transform.position = new Vector3(-10, 0, 0);

        Ui.Set(game, "dragCont", drag);
        Ui.Set(game, "hintCont", hint);
        Ui.Set(game, "headerImg", header);
        Ui.Set(game, "stageTxt", Ui.Label(header.gameObject, "StageText"));
        Ui.Set(game, "starsObj", Enumerable.Range(0, 3).Select(i => Ui.Picture(header.gameObject, "HeaderStar" + i, "star")).ToArray());
        Ui.Set(game, "startAnimeObj", startAnime);
        Ui.Set(game, "endAnimeObj", endAnime);
        Ui.Set(game, "pauseDialog", pause);
        Ui.Set(game, "clearDialog", clear);
        Ui.Set(game, "reviewDialog", review);
        Ui.Set(game, "reviewTitle", Ui.Label(review, "Title"));
        Ui.Set(game, "reviewMessage", Ui.Label(review, "Message"));
        Ui.Set(game, "getHintDialog", getHint);
        Ui.Set(game, "getHintMessage", Ui.Label(getHint, "Message"));
    }

    static void GamePrefabs()
    {
        for (int id = 1; id <= 21; id++)
        {
            string open = Openings[id < 12 ? id : id < 16 ? id - 4 : id - 15];
            var type = id >= 12 && id <= 15 ? BlockType.Goal : id >= 8 && id <= 11 ? BlockType.Start : BlockType.Normal;
            Host.RegisterPrefab("Blocks/" + id, () => {
                var block = Ui.Picture(null, "Block", "block" + id).gameObject;
                if (id <= 7) block.tag = "MovableBlock";
                var star = Ui.Picture(block, "star", "star", false);
                Ui.Add<StarHitter>(star.gameObject);
                Ui.Add<BoxCollider2D>(star.gameObject, "size", new Vector2(60, 60));
                Ui.Add<Block>(block, "type", type, "star", star, "isPathTop", open.Contains('T'), "isPathBottom", open.Contains('B'),
                    "isPathRight", open.Contains('R'), "isPathLeft", open.Contains('L'));
                return block;
            });
        }
        for (int id = 1; id <= 15; id++)
            Host.RegisterPrefab("Hints/" + id, () => {
                var piece = Ui.Picture(null, "Hint", "hint" + id).gameObject;
                piece.tag = "Hint";
                return piece;
            });
    }
}
