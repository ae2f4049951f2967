/*
 * Checks the game's rules end to end by driving the example's Scene. Each test starts in the
 * constructor: it deletes the prefs file, captures console output, and loads a fresh scene. It
 * then presses buttons, waits frames, or moves balls by hand, and asserts on panels, UI texts,
 * ball counts and captured lines. Balls are never rolled into the basket; Place sets their
 * positions and runs frames so the trigger check and the scripts' reactions happen. Ad and
 * analytics behaviour is seen only through the lines the stubs print, counted by Logged.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// The jobs and their rules, through the example's scene as the game joins it. The engine's state is
/// static, so the tests run one at a time (one class), each from a fresh world and fresh prefs.
/// </summary>
public class GameTests
{
    readonly StringWriter log = new StringWriter();
    Scene s;

    public GameTests()
    {
        // Without this, a level saved by an earlier test would show at launch, because the scene
        // reads its prefs while loading.
        File.Delete("PlayerPrefs.txt");
        // Output is captured before Load, so the lines printed at launch are counted too.
        Console.SetOut(log);
        s = Scene.Load();
    }

    Ball[] Balls => UnityEngine.Object.FindObjectsOfType<Ball>();
    int Target => int.Parse(s.game.targetText.text);
    int Collected => int.Parse(s.game.collectedText.text);
    float BasketX => s.player.transform.position.x;
    /// <summary>
    /// Escape makes brackets match literally. The result is the number of occurrences over the
    /// whole run, so repeated lines add up.
    /// </summary>
    int Logged(string text) => Regex.Matches(log.ToString(), Regex.Escape(text)).Count;
    void StartGame() => s.Press(s.game.startPanel, s.game.startGameClicked);

    /// <summary>Puts count balls at x, z: x 0 and z 0 is inside the basket's trigger at launch.</summary>
    void Place(int count, float x, float z)
    {
        foreach (Ball ball in Balls.Take(count))
        {
            ball.transform.position = new Vector3(x, 0, z);
        }
        // Each frame adds 1/60 to the fixed-step clock and a physics step runs whenever it reaches
        // 0.02. Two frames (0.033) always include at least one step, so every placed ball gets a
        // trigger check.
        s.Frames(2);
    }

    void Win()
    {
        StartGame();
        Place(Target, 0, 0);
    }

    [Fact]
    public void Launch()
    {
        Assert.Equal("level 1", s.game.levelText.text);
        Assert.Equal(0, Collected);
        Assert.Equal(0, s.game.progressBarImage.fillAmount);
        Assert.All(Balls, b => Assert.True(b.transform.position.z > 8));
        Assert.True(s.game.startPanel.activeSelf);
        Assert.Equal(1, Logged("[analytics] initialised"));
    }

    [Fact]
    public void GenerateRollsCountAndAllowedMissesAndReplayKeepsThem()
    {
        for (int i = 0; i < 40; i++)
        {
            s.level.generate(false);
            int count = Balls.Length, target = Target;
            Assert.Contains(count, new[] { 25, 30, 35, 40 });
            // The allowed misses lie between 10% and 15% of the count, truncated. For example, 30
            // balls give 3 to 4 misses, so a target of 26 or 27.
            Assert.InRange(count - target, (int)(count * 0.1f), (int)(count * 0.15f));
            s.level.generate(true);
            Assert.Equal((count, target), (Balls.Length, Target));
        }
    }

    [Fact]
    public void PlayRollsBallsOnlyInGame()
    {
        Ball far = Balls.OrderBy(b => b.transform.position.z).Last();
        float z = far.transform.position.z;
        // x 1.5, z -4 is far outside the basket's box, so this ball is neither caught nor moved
        // away.
        Place(1, 1.5f, -4);
        s.Wait(1);
        // Before start, even a whole second leaves the farthest ball where it was.
        Assert.Equal(z, far.transform.position.z);
        Assert.Equal(1, Balls.Count(b => b.transform.position.z < -3));
        StartGame();
        Assert.False(s.game.startPanel.activeSelf);
        Assert.Equal(GameState.GAME, s.game.gameState);
        s.Wait(1);
        // In play the ball covers about five units in a second. The range allows for whole-frame
        // rounding.
        Assert.InRange(z - far.transform.position.z, 4.8f, 5.2f);
    }

    [Fact]
    public void BasketFollowsTheFingerWithinItsRangeAndOnlyInGame()
    {
        s.Drag(300);
        // Dragging before start leaves the basket at its launch x.
        Assert.Equal(1.75f, BasketX);
        StartGame();
        s.Drag(300);
        // 300 pixels of the 1080-wide screen, times 250 and divided by 60, move the basket 1.157,
        // to about 2.907.
        Assert.Equal(1.75f + 300f / 1080 * 250 / 60, BasketX, 3);
        s.Drag(300);
        // A further 1.157 would pass 3, so the basket stops at its upper bound. The long drag back
        // stops at 0.5.
        Assert.Equal(3f, BasketX);
        s.Drag(-3000);
        Assert.Equal(0.5f, BasketX);
    }

    [Fact]
    public void CatchCountsTheBallAndOpensTheFakeBallAtCollectedModuloCount()
    {
        StartGame();
        int count = Balls.Length, target = Target;
        // The first ball passes behind the basket as a miss; the second, at z 0.4, lies inside the
        // trigger and is caught. Both leave the field, hence count - 2.
        Place(1, 1.5f, -3.5f);
        Place(1, 0, 0.4f);
        Assert.Equal((1, count - 2, target), (Collected, Balls.Length, Target));
        Assert.Equal(1f / Target, s.game.progressBarImage.fillAmount);
        // With one collected, index 1 of the fake balls opens and index 0 stays closed.
        Assert.Equal(new[] { false, true }, s.player.fakeChilList.Take(2).Select(f => f.activeSelf));
        // Nine more catches make 10, whose indices modulo 10 cover 0 to 9.
        Place(9, 0, 0.4f);
        Assert.All(s.player.fakeChilList, f => Assert.True(f.activeSelf));
    }

    /// <summary>Only the last of count balls put at x, z ends the level on the panel, clearing the balls.</summary>
    void OnlyTheLastEndsTheLevel(int count, float x, float z, GameObject panel)
    {
        StartGame();
        Place(count - 1, x, z);
        Assert.False(panel.activeSelf);
        Place(1, x, z);
        Assert.True(panel.activeSelf);
        Assert.Empty(Balls);
        Assert.Equal(GameState.MENU, s.game.gameState);
    }

    [Fact]
    public void ReachingTheTargetShowsSuccess() => OnlyTheLastEndsTheLevel(Target, 0, 0, s.game.successPanel);

    /// <summary>
    /// One miss more than the count minus the target allows.
    /// </summary>
    [Fact]
    public void AllowedMissesPassAndTheNextShowsFail() => OnlyTheLastEndsTheLevel(Balls.Length - Target + 1, 1.5f, -3.5f, s.game.failPanel);

    [Fact]
    public void NextLevelSavesTheLevelAndTriesAnAd()
    {
        Win();
        s.Press(s.game.successPanel, s.game.playNextLevelClicked);
        Assert.Equal("level 2", s.game.levelText.text);
        // The next level is stored under "LEVEL"; the default 1 would show if nothing were saved.
        Assert.Equal(2, PlayerPrefs.GetInt("LEVEL", 1));
        Assert.True(s.game.startPanel.activeSelf);
        Assert.NotEmpty(Balls);
        Assert.All(s.player.fakeChilList, f => Assert.False(f.activeSelf));
        Assert.Equal(1, Logged("Try showing Ad"));
    }

    [Fact]
    public void ReplayKeepsCountAndTargetAndTriesAnAd()
    {
        StartGame();
        int count = Balls.Length, target = Target;
        Place(count, 1.5f, -3.5f);
        s.Press(s.game.failPanel, s.game.playSameLevelClicked);
        Assert.Equal((count, target, 0), (Balls.Length, Target, Collected));
        Assert.True(s.game.startPanel.activeSelf);
        Assert.Equal(1, Logged("Try showing Ad"));
    }

    [Fact]
    public void AdsAtLaunchAndTheFirstInterstitialWaitsFiveSeconds()
    {
        Assert.Equal(1, Logged("[ads] started"));
        Assert.Equal(1, Logged("[ads] banner shown at the bottom"));
        Assert.Equal(1, Logged("[ads] reward video fetched"));
        Assert.Equal(1, Logged("[ads] GDPR consent given: True"));
        s.Wait(4.9f);
        // At 4.9 s the first interstitial is still held back; at 5.1 s it is allowed.
        Assert.False(s.ads.canShowAd());
        s.Wait(0.2f);
        Assert.True(s.ads.canShowAd());
    }

    [Fact]
    public void InterstitialsAreThirtySecondsApart()
    {
        s.Wait(5.1f);
        s.ads.showAd();
        // The second call comes straight after the first and must not show.
        s.ads.showAd();
        Assert.Equal(1, Logged("[ads] interstitial shown"));
        s.Wait(29.8f);
        s.ads.showAd();
        Assert.Equal(1, Logged("[ads] interstitial shown"));
        s.Wait(0.3f);
        s.ads.showAd();
        Assert.Equal(2, Logged("[ads] interstitial shown"));
    }

    [Fact]
    public void AWatchedRewardVideoBlocksInterstitialsAndFetchesAnother()
    {
        s.Wait(5.1f);
        s.ads.showIncentivizedAd();
        Assert.Equal(1, Logged("[ads] reward video shown"));
        // The stub's Show uses up the fetched video, so availability here means another fetch
        // followed the watch.
        Assert.True(s.ads.isIncentivizedAvailable());
        Assert.False(s.ads.canShowAd());
        s.Wait(29.8f);
        Assert.False(s.ads.canShowAd());
        s.Wait(0.3f);
        Assert.True(s.ads.canShowAd());
    }

    [Fact]
    public void TheLevelAndTheConsentOutlastTheProgram()
    {
        // Setting the level and loading again reads it from the prefs file this test wrote.
        s.level.LEVEL = 3;
        s = Scene.Load();
        Assert.Equal("level 3", s.game.levelText.text);
        // The scene loads twice, yet the consent line is expected once.
        Assert.Equal(1, Logged("[ads] GDPR consent given"));
    }
}
