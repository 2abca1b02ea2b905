/*
 * Drives the level-end screen through scripted wins and losses, mostly on Level_1_2. It checks
 * what the screen shows, the sounds it prints, the scenes its buttons load and the retry counters
 * kept in PlayerPrefs. Lose calls itself to pile up retries before a final loss, which lets the
 * interstitial and skip tests reach their thresholds. Other tests check state that carries over:
 * each level's best stars, the pooled screen reused after a loss, and counters cleared when the
 * screen is left.
 */
using System.Linq;
using peldador.MedievalToyWars.Views;
using peldador.NewToyWars;
using peldador.NewToyWars.Levels;
using peldador.NewToyWars.Levels.Identification;
using UnityEngine;
using Xunit;

public class LevelEndTests : GameTest
{
    private static bool Shown(string name)
    {
        return Part(name).gameObject.activeSelf;
    }

    /// <summary>
    /// Plays the given number of losses with a retry after each but the last, and returns only the
    /// text printed by the final loss. Lose(4), for example, runs three rounds of Lose(1) plus
    /// retry, so three retries are counted before the fourth loss. Lose(1) skips the loop entirely.
    /// </summary>
    private static string Lose(int times)
    {
        for (int i = 1; i < times; i++)
        {
            Lose(1);
            Run("tap RetryButton");
        }

        Load("Level_1_2");
        string printed = Printed(() => Run("lose"));
        // Waits a second so the loss screen has finished appearing before the caller inspects it.
        Run("wait 1");
        return printed;
    }

    [Theory]
    [InlineData(1)]
    [InlineData(2)]
    [InlineData(3)]
    public void AWinShowsTheBlueFlagTheStarsInTurnThenTheButtons(int stars)
    {
        Load("Level_1_2");
        string printed = Printed(() =>
        {
            Run("win " + stars);
            // Two seconds lets the stars pop in one after another before the assertions read their
            // scale.
            Run("wait 2");
        });
        Assert.True(Shown("BlueFlag") && !Shown("RedFlag"));
        Assert.Equal("LEVEL 2", Text("LevelIdentifier"));
        // Only the blue channel of the label colour is compared with the won-level colour.
        Assert.Equal(GameConstants.WON_LEVEL_MARK_COLOR.b, Part("LevelIdentifier").GetComponent<tk2dTextMesh>().color.b);
        Assert.Equal(stars + "/9", Text("NumberOfStars"));
        // A star counts only once it is active and back at full scale 1, so a star still animating
        // would not be counted.
        Assert.Equal(stars, new[] { "LeftStar", "MiddleStar", "RightStar" }.Count(s => Shown(s) && Part(s).GetComponent<tk2dBaseSprite>().scale.x == 1f));
        Assert.Contains("sound: Win", printed);
        // Builds the exact run of star sounds in order: stars = 2 gives "sound: Star1" then
        // "sound: Star2", each followed by a newline. Carriage returns are stripped so the match
        // does not depend on line endings.
        Assert.Contains(string.Concat(Enumerable.Range(1, stars).Select(i => "sound: Star" + i + "\n")), printed.Replace("\r", ""));
        Assert.True(Shown("RetryButton") && Shown("MapButton") && Shown("NextLevelButton"));
    }

    [Theory]
    [InlineData("tap NextLevelButton", "Level_1_3")]
    [InlineData("tap MapButton", "Map")]
    [InlineData("escape", "Map")]
    [InlineData("tap RetryButton", "Level_1_2")]
    public void AfterAWinNextMapEscapeAndRetryLoadTheirScenes(string command, string scene)
    {
        Load("Level_1_2");
        Run("win 3");
        // Seeded to 2 so the check below shows that every way of leaving a won level sets the skip
        // counter back to 0, retry included, unlike a retry after a loss.
        PlayerPrefs.SetInt("SKIP_COUNTER", 2);
        string printed = Printed(() => Run(command));
        Assert.Equal(scene, Application.loadedLevelName);
        Assert.Equal(0, PlayerPrefs.GetInt("SKIP_COUNTER"));
        // Only the move to the next level plays the game-start sound.
        Assert.Equal(scene == "Level_1_3", printed.Contains("sound: GameStart"));
    }

    [Fact]
    public void ALossDropsTheSkullUnderTheRedFlagAndRetryCountsIt()
    {
        string printed = Lose(1);
        Assert.Contains("sound: Lose", printed);
        Assert.True(Shown("RedFlag") && !Shown("BlueFlag") && !Shown("NextLevelButton"));
        // The skull's drop is checked by its resting local height, 0.1 to three decimals.
        Assert.Equal(0.1f, Part("Skull").localPosition.y, 3);
        Assert.Equal((int)MapButtonSpriteKeys.UnlockWarning, Part("MapButton").GetComponent<tk2dBaseSprite>().spriteId);
        Run("tap RetryButton");
        // A retry after a loss adds one to the skip counter, whereas the same button after a win
        // clears it.
        Assert.Equal(1, PlayerPrefs.GetInt("SKIP_COUNTER"));
        Assert.Equal("Level_1_2", Application.loadedLevelName);
    }

    [Fact]
    public void WithTooFewDiamondsSkipSaysSoAndTheScreenStays()
    {
        // One diamond short of the 15 that is asserted as the skip price below.
        PlayerPrefs.SetInt("Currency.Diamonds", 14);
        // Four losses give three retries, which is enough for the skip button to appear.
        Lose(4);
        Assert.Equal("15", Text("SkipPrice"));
        Run("tap SkipButton");
        Assert.Equal("PopupView", Top.name);
        Run("escape");
        Assert.Equal("LevelEndedView", Top.name);
        // Leaving after the refused skip is logged as declined.
        Assert.Contains("SkippedWith=Declined", Printed(() => Run("tap MapButton")));
    }

    [Fact]
    public void SkipChargesOnceLogsAndPassesTheLevel()
    {
        Lose(4);
        string printed = Printed(() => Run("tap SkipButton"));
        // The 5 left matches the 20 diamonds the map counter shows on a fresh save, less the 15
        // skip price.
        Assert.Equal(5, PlayerPrefs.GetInt("Currency.Diamonds"));
        // Exactly one printed line may carry the diamonds skip entry, so a second charge or log
        // fails here.
        Assert.Single(printed.Split('\n'), l => l.Contains("SkippedWith=Diamonds"));
        Assert.Equal("Level_1_3", Application.loadedLevelName);
        // Identification (0, 1) is Level_1_2, the skipped level; both indices are zero-based, as
        // the scene-name round trip in the level tests shows.
        Assert.Equal(LevelStates.Completed, LevelStateManager.GetLevelState(new LevelIdentification(0, 1)).LevelState);
        Run("lose");
        Run("wait 1");
        // The counter started again with the skip, so a first loss on the next level does not
        // offer another one.
        Assert.False(Shown("SkipButton"));
    }

    [Fact]
    public void AtTheInterstitialThresholdALossLogsItAndTheButtonsStillShow()
    {
        // Lose(3) means two retries before the final loss.
        Assert.Contains("analytics: TimeToShowInterstitial", Lose(3));
        Assert.True(Shown("RetryButton") && Shown("MapButton"));
        // Once the loss has logged it, the interstitial counter no longer reads as reached.
        Assert.False(RetryCounters.LevelRetryCounter.IsCounterReached("INTERSTITIAL_COUNTER"));
        Assert.False(Shown("SkipButton"));
    }

    [Fact]
    public void AConsumingCheckStartsTheCounterAgainAndTheOtherLeavesIt()
    {
        for (int i = 0; i < 3; i++)
        {
            RetryCounters.CountOnLevelRetry(new LevelIdentification(0, 0));
        }

        // Three counted retries reach the skip threshold, and this non-consuming check leaves the
        // count as it was.
        Assert.True(RetryCounters.LevelRetryCounter.IsCounterReached("SKIP_COUNTER", consumeAdvance: false));
        Assert.True(RetryCounters.LevelRetryCounter.IsCounterReached("SKIP_COUNTER"));
        // The consuming check just before started the count again, so the same call now returns
        // false.
        Assert.False(RetryCounters.LevelRetryCounter.IsCounterReached("SKIP_COUNTER"));
    }

    [Fact]
    public void APooledScreenShowsAWinAfterALossFromCleanState()
    {
        Lose(1);
        GameObject screen = Top;
        Run("tap MapButton");
        Load("Level_1_2");
        Run("win 2");
        Run("wait 2");
        // The loss screen object is reused for the win, so this checks that what the loss set, the
        // skull and the hidden next button, was reset.
        Assert.Same(screen, Top);
        Assert.True(Shown("BlueFlag") && !Shown("Skull") && Shown("NextLevelButton"));
    }

    [Fact]
    public void TheChapterStarsKeepEachLevelsBest()
    {
        Load("Level_1_1");
        Run("win 3");
        Run("tap RetryButton");
        Run("win 1");
        // Retrying with a worse result keeps the level's best of 3 in the chapter total.
        Assert.Equal("3/9", Text("NumberOfStars"));
    }
}
