/*
 * Drives the game's controllers through the Scenes harness. The constructor clears PlayerPrefs and
 * redirects Console to a StringWriter, so stub output such as sounds, opened links and Android
 * calls can be asserted as text. Helpers read the current controller's private serialized fields
 * by reflection. Static state like Time.timeScale, GameController's statics and
 * BrickManager.instance survives between tests, which is why some tests set it first.
 */
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class GameTests
{
    const string Store = "https://play.google.com/store/apps/details?id=com.zenritec.brickbreaker";
    readonly StringWriter log = new StringWriter();

    public GameTests()
    {
        PlayerPrefs.DeleteAll();
        Console.SetOut(log);
    }

    /// <summary>
    /// The name must match a non-public instance field of the current controller. Otherwise
    /// GetField gives null and GetValue throws.
    /// </summary>
    static T Field<T>(string name) => (T)Scenes.controller.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Scenes.controller);
    static string Text(string name) => Field<Text>(name).text;
    static bool Shown(string name) => Field<GameObject>(name).activeSelf;
    static Vector3 Position(string name) => Field<GameObject>(name).transform.position;

    static MainController Menu()
    {
        Scenes.Boot();
        return (MainController)Scenes.controller;
    }

    /// <summary>
    /// The stub's PlayGame loads the level at once, and the frame runs the new GameController's
    /// Start.
    /// </summary>
    static GameController Play(MainController menu)
    {
        menu.PlayGame();
        Engine.Frame();
        return (GameController)Scenes.controller;
    }

    static void AssertMusic(bool on)
    {
        // A MUSIC_STATUS of 0 means music on and 1 means off.
        Assert.Equal(on ? 0 : 1, PlayerPrefs.GetInt("MUSIC_STATUS"));
        Assert.Equal(on, Shown("btnMusicOn"));
        Assert.Equal(!on, Shown("btnMusicOff"));
        Assert.Equal(on ? "MUSIC ON" : "MUSIC OFF", Text("txtMusic"));
    }

    static void AssertPaused(bool paused)
    {
        Assert.Equal(!paused, BrickManager.instance.gameObject.activeSelf);
        Assert.Equal(paused, Shown("PanelPause"));
        Assert.Equal(paused ? 2 : 0, Field<Canvas>("canvas").sortingOrder);
        Assert.Equal(paused ? 0 : 1, Time.timeScale);
        Assert.Equal(paused, GameController.isGamePause);
    }

    [Fact]
    public void MenuStartsWithMusicOnAndPlayLoadsTheLevel()
    {
        // Starting at 0 proves that loading the menu resets the time scale to 1.
        Time.timeScale = 0;
        var menu = Menu();
        Assert.Equal(1, Time.timeScale);
        AssertMusic(true);
        menu.PlayGame();
        Assert.Equal("Level1", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void MusicSettingIsSavedAndShownInBothScenes()
    {
        var menu = Menu();
        menu.SetMusicOFF();
        AssertMusic(false);
        var game = Play(menu);
        AssertMusic(false);
        game.SetMusicOn();
        AssertMusic(true);
        game.SetMusicOFF();
        game.GoToHome();
        // This frame runs the new menu's Start so it can show the saved off setting.
        Engine.Frame();
        AssertMusic(false);
        ((MainController)Scenes.controller).SetMusicOn();
        AssertMusic(true);
    }

    [Fact]
    public void ShareSendsTheStoreLinkWithTheSubject()
    {
        var menu = Menu();
        menu.ShareGame();
        var game = Play(menu);
        game.updateScore(12);
        game.ShareGameScore();
        // Both share calls must appear: the menu's with the plain title, and the level's with the
        // score 12 in its subject.
        foreach (var subject in new[] { "BRICK BREAKER", "I got 12 score on BRICK BREAKER. Let's play with me!" })
        {
            Assert.Contains("com.unity3d.player.UnityPlayer.currentActivity.startActivity(android.content.Intent { "
                + "setAction(android.content.Intent.ACTION_SEND); putExtra(android.content.Intent.EXTRA_TEXT, Download the game on play store at \n"
                + Store + "); putExtra(android.content.Intent.EXTRA_SUBJECT, " + subject + "); setType(text/plain) })", log.ToString());
        }
    }

    [Fact]
    public void RatingOpensTheStoreFromBothScenes()
    {
        var menu = Menu();
        menu.GameRating();
        Play(menu).GameRating();
        // Splitting on the opened store link and subtracting one counts its occurrences, one per
        // scene.
        Assert.Equal(2, log.ToString().Split("open " + Store).Length - 1);
    }

    [Theory]
    [InlineData(KeyCode.Escape)]
    [InlineData(KeyCode.Menu)]
    [InlineData(KeyCode.Home)]
    public void BackKeyQuitsTheMenuAndPausesTheLevel(KeyCode key)
    {
        bool quit = false;
        Action onQuit = () => quit = true;
        Application.quitting += onQuit;
        var menu = Menu();
        Assert.False(quit);
        Engine.Frame(key);
        // Removed before asserting, because the static event would otherwise keep this handler for
        // later tests.
        Application.quitting -= onQuit;
        Assert.True(quit);
        var game = Play(menu);
        AssertPaused(false);
        // In the level the same key pauses, but with the guide or game-over panel open the pause
        // panel stays hidden.
        Engine.Frame(key);
        AssertPaused(true);
        game.ResumeGame();
        game.ShowGuidePanel();
        Engine.Frame(key);
        Assert.False(Shown("PanelPause"));
        game.HideGuidePanel();
        game.ShowGameOver();
        Engine.Frame(key);
        Assert.False(Shown("PanelPause"));
    }

    [Fact]
    public void LevelStartPlacesTheBarsAndShowsTheBestScore()
    {
        PlayerPrefs.SetInt("BEST_SCORE", 7);
        // Stale values for both statics show that the level's Start resets them.
        GameController.isGamePause = true;
        GameController.totalGroundHit = 3;
        Play(Menu());
        Assert.Contains("sound gameStartClip", log.ToString());
        Assert.False(GameController.isGamePause);
        Assert.Equal(0, GameController.totalGroundHit);
        Assert.Equal("7", Text("txtBestScore"));
        AssertMusic(true);
        // Each expected value equals 2.8125, the stub camera's half view width (5 * 720 / 1280),
        // plus half the thickness Create gives: 0.25 for bars and 0.05 for the lines. imgMass sits
        // one unit past the bars.
        Assert.Equal(-3.0625f, Position("barLeft").x);
        Assert.Equal(3.0625f, Position("barRight").x);
        Assert.Equal(3.0625f, Position("barTop").y);
        Assert.Equal(-3.0625f, Position("barBottom").y);
        Assert.Equal(2.8625f, Position("topLine").y, 4);
        Assert.Equal(-2.8625f, Position("bottomLine").y, 4);
        Assert.Equal(4.0625f, Position("imgMass1").y);
        Assert.Equal(-4.0625f, Position("imgMass2").y);
    }

    [Fact]
    public void ScoreAddsUpAndBestScoreIsKeptOnlyWhenBeaten()
    {
        var game = Play(Menu());
        Assert.Equal(0, game.GetBestScore());
        game.updateScore(10);
        game.updateScore(5);
        Assert.Equal("15", Text("txtScore"));
        game.SaveBestScore();
        Assert.Equal(15, game.GetBestScore());
        PlayerPrefs.SetInt("BEST_SCORE", 20);
        // With 20 already stored, saving 15 keeps 20, so the best is replaced only when beaten.
        game.SaveBestScore();
        Assert.Equal(20, game.GetBestScore());
    }

    [Fact]
    public void GameOverHidesTheBricksAndShowsTheScores()
    {
        PlayerPrefs.SetInt("BEST_SCORE", 20);
        var game = Play(Menu());
        game.updateScore(3);
        // Clearing the log lets the next assertion match exactly the game-over output, in order.
        log.GetStringBuilder().Clear();
        game.ShowGameOver();
        Assert.False(BrickManager.instance.gameObject.activeSelf);
        Assert.True(Shown("PanelGameOver"));
        Assert.Equal("3", Text("txtScoreGOV"));
        Assert.Equal("20", Text("txtBestScoreGOV"));
        Assert.Equal(2, Field<Canvas>("canvas").sortingOrder);
        Assert.Equal("sound stopped\nsound audioClip\n", log.ToString());
    }

    [Fact]
    public void PauseAndResumeUndoEachOther()
    {
        var game = Play(Menu());
        game.ShowGamePause();
        AssertPaused(true);
        game.ResumeGame();
        AssertPaused(false);
    }

    [Fact]
    public void GuideStepsThroughFourPagesThenHides()
    {
        var game = Play(Menu());
        log.GetStringBuilder().Clear();
        game.ShowGuidePanel();
        Assert.False(BrickManager.instance.gameObject.activeSelf);
        Assert.True(Shown("guide1") && Shown("btnGuide") && GameController.isGamePause);
        // Each click hides the previous page and shows the next one.
        for (int page = 2; page <= 4; page++)
        {
            game.GuideStepClick();
            Assert.False(Shown("guide" + (page - 1)));
            Assert.True(Shown("guide" + page));
        }
        Assert.Equal("sound guideClip\nguide1 plays zoom_anim\nguide2 plays swipe_anim\nsound guideClip\n"
            + "guide3 plays swipe_anim\nsound guideClip\nguide4 plays swipe_anim\nsound guideClip\n", log.ToString());
        // The click after page 4 hides the guide and its button and unpauses.
        game.GuideStepClick();
        Assert.False(Shown("guide4") || Shown("btnGuide"));
        AssertPaused(false);
    }

    [Fact]
    public void ReplayStartsTheLevelAfreshAndHomeLoadsTheMenu()
    {
        var game = Play(Menu());
        game.updateScore(10);
        game.SaveBestScore();
        game.ShowGamePause();
        game.ReplayGame();
        // The frame runs Start on the reloaded controller, which must become
        // GameController.instance.
        Engine.Frame();
        var replayed = (GameController)Scenes.controller;
        Assert.Same(replayed, GameController.instance);
        AssertPaused(false);
        Assert.Equal("10", Text("txtBestScore"));
        replayed.updateScore(1);
        Assert.Equal("1", Text("txtScore"));
        replayed.ShowGamePause();
        replayed.GoToHome();
        Assert.Equal("Main", SceneManager.GetActiveScene().name);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void LaserEndsAtTheFirstColliderOrFarAlongItsForward()
    {
        Play(Menu());
        // The ray from the origin meets barTop's lower face at 3.0625 - 0.25 = 2.8125.
        Assert.Equal(new Vector3(0, 2.8125f, 0), Scenes.lazerLine.GetPosition(1));
        Field<GameObject>("barTop").SetActive(false);
        Engine.Frame();
        // With barTop hidden, no collider lies above, and the line ends at 5000 along +y.
        Assert.Equal(new Vector3(0, 5000, 0), Scenes.lazerLine.GetPosition(1));
    }
}
