using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// A stage of the Game scene, played as a player reaches it: title, level 1, a stage button, then touches.
public class GameTests
{
    static GameController Game { get { return UnityEngine.Object.FindObjectOfType<GameController>(); } }
    static string Text(string path) { return GameObject.Find("Canvas/" + path).GetComponent<Text>().text; }
    static Vector2[] Cells() { return Game.dragCont.blockObjs.Where(b => b != null).Select(b => b.nowPosition).ToArray(); }

    // Boots on a fresh save, lets the test prepare it, and opens stage `stage` of level 1 until it is playable.
    static string Enter(int stage, Action<SaveController.Player> prepare = null)
    {
        Play.Boot();
        Play.Run("wait 1");
        prepare?.Invoke(SaveController.player);
        return Play.Run("tap Start", "tap Level1", "tap " + stage, "wait 1");
    }

    // The moves of a solution, then time for the goal, the ball and the clear dialog.
    static string Solve(params string[] moves) { return Play.Run(moves.Select(m => "drag " + m).Append("wait 5").ToArray()); }

    [Fact]
    public void PlayingAStageSlidesBlocksAndTheBallCollectsTheStars()
    {
        Enter(1);
        Assert.Equal("Level 1-1", Text("Header/StageText"));
        Assert.Equal(14, Cells().Length);
        Play.Run("drag 0,1 right");
        Assert.Equal(1, Game.moveCount);
        Assert.Contains(new Vector2(1, 1), Cells());
        Assert.DoesNotContain(new Vector2(0, 1), Cells());
        Play.Run("wait 5");
        Assert.True(Game.clearDialog.activeSelf);
        Assert.Equal("PERFECT", Text("ClearDialog/ClearText"));
        Assert.All(Game.starsObj, star => Assert.Equal(Vector3.one, star.transform.localScale));
        Assert.All(Game.clearStars, star => Assert.True(star.gameObject.activeSelf));
    }

    [Theory]
    [InlineData("0,1 left")]  // off the field
    [InlineData("0,1 up")]    // onto another block
    [InlineData("1,2 down")]  // a fixed block
    public void ABlockSlidesOnlyIntoAnEmptyCellOfTheField(string move)
    {
        Enter(1);
        var before = Cells();
        Play.Run("drag " + move, "wait 1");
        Assert.Equal(before, Cells());
        Assert.Equal(0, Game.moveCount);
        Assert.False(Game.clearDialog.activeSelf);
    }

    [Fact]
    public void TheStarsOnThePathDecideTheClearWord()
    {
        Enter(9, player => player.stars[5] = 3);
        Solve("1,2 up", "2,2 left", "3,2 left");
        Assert.Equal("GREAT", Text("ClearDialog/ClearText"));
        Assert.Equal(2, SaveController.player.stars[8]);
        Assert.Equal(new[] { Vector3.one, Vector3.one, Vector3.zero }, Game.starsObj.Select(s => s.transform.localScale));
    }

    [Fact]
    public void AClearSavesTheBestStarsSendsTheScoreAndOpensAStage()
    {
        Enter(1);
        var output = Solve("0,1 right");
        Assert.Contains("[PlayGames] score 3 ", output);
        Play.Boot(prefs: Play.Prefs);
        Assert.Equal(3, SaveController.player.stars[0]);
        Play.Run("tap Start", "tap Level1", "tap 4", "wait 1");
        Assert.Equal("Level 1-4", Text("Header/StageText"));
    }

    [Fact]
    public void AHundredStarsInALevelOpenTheNextWithAReviewDialog()
    {
        Enter(1, player => { for (int i = 1; i <= 33; i++) player.stars[i] = 3; });
        Solve("0,1 right");
        Assert.True(SaveController.player.levelOpen[1]);
        Assert.Equal("Congratulations", Text("ReviewDialog/Title"));
        Assert.StartsWith("Level 2 is now open.", Text("ReviewDialog/Message"));
        Play.Run("tap CancelButton", "wait 1");
        Assert.Null(GameObject.Find("ReviewDialog"));
        Assert.True(Game.clearStars[2].gameObject.activeSelf);
    }

    [Fact]
    public void TheFirstClearOfAHintStageGivesAHint()
    {
        Enter(8, player => player.stars[6] = 3);
        int hints = SaveController.player.hintNum;
        Solve("2,0 right", "1,0 right", "0,0 right");
        Assert.Equal(hints + 1, SaveController.player.hintNum);
        Assert.StartsWith("You got a free hint!", Text("GetHintDialog/Message"));
        Play.Run("tap CloseButton", "tap RetryButton", "wait 1");
        Solve("2,0 right", "1,0 right", "0,0 right");
        Assert.Equal(hints + 1, SaveController.player.hintNum);
        Assert.Null(GameObject.Find("GetHintDialog"));
    }

    [Fact]
    public void AfterAClearNextRetryReplayAndHomeLeadOn()
    {
        Enter(1, player => player.stars[50] = player.stars[51] = 1);
        Solve("0,1 right");
        Assert.Contains("interstitial_next show", Play.Run("tap NextButton", "wait 1"));
        Assert.Equal("Level 1-2", Text("Header/StageText"));
        Solve("0,3 down");
        Play.Run("tap RetryButton", "wait 1");
        Assert.Equal(1, Game.resetCount);
        Assert.False(Game.clearDialog.activeSelf);
        Solve("0,3 down");
        Play.Run("tap ReplayButton", "wait 1");
        Assert.Equal(0, Game.resetCount);
        Assert.Equal("Level 1-2", Text("Header/StageText"));
        Solve("0,3 down");
        Assert.Contains("interstitial_top_return show", Play.Run("tap HomeButton", "wait 1"));
        Assert.NotNull(GameObject.Find("Canvas/Title/Start"));
    }

    [Fact]
    public void NextAfterTheLastStageOfALockedLevelGoesBackToTheStageList()
    {
        Enter(100, player => player.stars[97] = 3);
        Solve("2,1 right", "2,2 down", "3,2 left", "3,1 up");
        Assert.Equal("PERFECT", Text("ClearDialog/ClearText"));
        Play.Run("tap NextButton", "wait 1");
        Assert.Null(Game);
        Assert.Equal("Level 1", Text("Stage/StageLevel"));
    }

    [Fact]
    public void ThePauseDialogResumesOrGoesBackToTheStageList()
    {
        Enter(2);
        Play.Run("tap PauseButton");
        Assert.Equal("Resume", Text("PauseDialog/ResumeButton/Text"));
        Play.Run("tap ResumeButton");
        Assert.False(Game.pauseDialog.activeSelf);
        Play.Run("tap PauseButton", "tap StageSelectButton", "wait 1");
        Assert.Equal("Level 1", Text("Stage/StageLevel"));
    }

    [Fact]
    public void OverAMinuteInTheBackgroundPausesAndShowsAnInterstitialOnResume()
    {
        Enter(1);
        Host.Pause(true);
        var field = typeof(GameController).GetField("pauseStartTime", BindingFlags.NonPublic | BindingFlags.Instance);
        field.SetValue(Game, DateTime.UtcNow.AddMinutes(-2).Ticks);
        Host.Pause(false);
        Assert.True(Game.pauseDialog.activeSelf);
        Assert.Contains("interstitial_restart show", Play.Run("tap ResumeButton"));
    }

    [Fact]
    public void AHintCostsOneAndShowsTheHintPieces()
    {
        Enter(1);
        int hints = SaveController.player.hintNum;
        Play.Run("tap HintButton", "wait 0.6");
        Assert.Empty(GameObject.FindGameObjectsWithTag("Hint"));
        Game.hintCont.CancelHintCoroutine();
        Play.Run("wait 2");
        Assert.Equal(hints - 1, SaveController.player.hintNum);
        Assert.Equal((hints - 1).ToString(), Text("Footer/HintButton/HintNum"));
        Assert.Equal(5, GameObject.FindGameObjectsWithTag("Hint").Length);
        Assert.Equal(100 / 255f, GameObject.FindGameObjectsWithTag("Hint")[0].GetComponent<UnityEngine.UI.Image>().color.a);
        Assert.False(Game.hintCont.hintButton.interactable);
    }

    [Fact]
    public void WithoutHintsTheHintButtonOpensTheStore()
    {
        Enter(1, player => player.hintNum = 0);
        Assert.Equal("+", Text("Footer/HintButton/HintNum"));
        Play.Run("tap HintButton", "wait 1");
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<StoreController>());
        Assert.Empty(GameObject.FindGameObjectsWithTag("Hint"));
    }

    [Fact]
    public void TheVideoHintShowsTheHintOnlyWhenTheVideoWasWatched()
    {
        Enter(1);
        int hints = SaveController.player.hintNum;
        AdSwitcherInterstitial.watched = false;
        try { Play.Run("tap VideoHintButton", "tap ReviewButton"); } finally { AdSwitcherInterstitial.watched = true; }
        Assert.Equal("The video could not be played. Please try again later.", NativeUtilsPlugin.lastAlert);
        Assert.Empty(GameObject.FindGameObjectsWithTag("Hint"));
        Play.Run("tap VideoHintButton");
        Assert.Equal("Watch a video to see a hint?", Text("MovieDialog/Message"));
        Play.Run("tap ReviewButton", "wait 2");
        Assert.Equal(5, GameObject.FindGameObjectsWithTag("Hint").Length);
        Assert.Equal(hints, SaveController.player.hintNum);
    }

    [Fact]
    public void ResetPutsEveryBlockBack()
    {
        Enter(1);
        var start = Cells();
        Play.Run("drag 1,3 right", "drag 0,3 right");
        Assert.NotEqual(start, Cells());
        Play.Run("tap ResetButton");
        Assert.Equal(start, Cells());
    }
}
