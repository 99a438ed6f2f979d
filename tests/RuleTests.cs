/*
 * Xunit facts that drive the game's static managers and menus and assert the rules for unlocks,
 * the free gift timer, ads, carousels, localization, flag retry, time of day, restarts, button
 * presses and coins. Every fact but the localization one calls Play.Fresh() first. Time is
 * advanced with Host.Wait or Host.Frames before results are read. Play.Log returns the text
 * written while an action runs, and facts split it into lines and count matches.
 */
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules, branches and error paths the features rest on.
/// </summary>
public class RuleTests
{
    static int Locked => UnlockManager.UnlockDictionary.Keys.Count(k => !UnlockManager.GetUnlockState(k));

    [Fact]
    public void Unlock_AnOwnedKeyIsNotSelectedAgainLockingAlwaysWritesAndNothingLeftPaysCoins()
    {
        Play.Fresh();
        // Unlocking frost.ball also selects it, seen as BallSelected becoming 2.
        UnlockManager.Unlock("frost.ball");
        Assert.Equal(2, GameSettingsManager.BallSelected);
        BallSelectMenu.Instance.SelectBall(0);

        // With ball 0 selected, unlocking a key that is already owned must leave the selection
        // alone.
        UnlockManager.Unlock("frost.ball");
        Assert.Equal(0, GameSettingsManager.BallSelected);

        // Passing false locks the key again, and both the stored state and the menu entry at index
        // 2 must follow.
        UnlockManager.Unlock("frost.ball", false);
        Assert.False(UnlockManager.GetUnlockState("frost.ball") || BallSelectMenu.Instance.ballUIObjects[2].unlocked);

        foreach (string key in UnlockManager.UnlockDictionary.Keys.ToList())
        {
            UnlockManager.Unlock(key);
        }
        // Once every key is unlocked, nothing is left to pick at random.
        Assert.Equal(string.Empty, UnlockManager.GetRandomUnlock());
        // With nothing left to unlock, a reward notice pays coins instead, leaving 20.
        NotificationManager.AddMessage(new NotificationContent(MESSAGE_TYPE.reward));
        Assert.Equal(20, CoinDisplay.Coins);
    }

    [Fact]
    public void GiftTimer_AnOldGiftIsFreeAgainAndTheTimeLeftShowsHoursMinutesOrSeconds()
    {
        Play.Fresh();
        MainMenu.DeathMenuIn();
        Host.Wait(0.5f);
        DeathMenu death = MainMenu.Instance.deathMenu;

        // 151 minutes ago is past the wait, so the button hands out the free gift.
        GameSettingsManager.LastFreeRewardTime = System.DateTime.Now.AddMinutes(-151).ToString();
        death.RewardButton();
        Assert.Equal(20, CoinDisplay.Coins);

        // The three cases fit a 150-minute wait: 60 minutes ago leaves just under 90 minutes,
        // shown as 1:29:ss; 145.5 leaves 4.5 minutes, shown as 4:ss; 149.8 leaves 12 seconds,
        // shown as two digits.
        foreach ((double minutesAgo, string shown) in new[] { (60.0, "\n1:29:\\d\\d$"), (145.5, "\n4:\\d\\d$"), (149.8, "\n1\\d$") })
        {
            GameSettingsManager.LastFreeRewardTime = System.DateTime.Now.AddMinutes(-minutesAgo).ToString();
            // One frame lets the timer text update from the new time.
            Host.Frames(1);
            Assert.Matches(shown, death.freeTimerText.text);
        }
    }

    [Fact]
    public void AdGift_OnlyOncePerShowingOfTheDeathMenu()
    {
        Play.Fresh();
        // A gift time of now keeps the free gift unavailable, so the button goes the ad way.
        GameSettingsManager.LastFreeRewardTime = System.DateTime.Now.ToString();
        CoinDisplay.Instance.currentRoundCoins = 5;
        MainMenu.DeathMenuIn();
        Host.Wait(0.5f);

        string log = Play.Log(() =>
        {
            MainMenu.Instance.deathMenu.RewardButton();
            Host.Wait(0.5f);
            MainMenu.Instance.deathMenu.RewardButton();
        });

        // Two presses half a second apart within one showing must yield one Advertisement.Show
        // line.
        Assert.Single(log.Split('\n'), l => l.StartsWith("Advertisement.Show"));
    }

    [Fact]
    public void Carousels_StopAtTheirEnds()
    {
        Play.Fresh();
        MainMenu.Instance.PaletteSelectButton();
        Host.Wait(2f);
        Palette first = ColorPaletteManager.CurrentPalette;
        // Moving left from the first palette must change neither the palette nor the shown title.
        PaletteSelectMenu.Instance.MoveColorUILeft();
        Host.Wait(1f);
        Assert.Same(first, ColorPaletteManager.CurrentPalette);
        Assert.Same(PaletteSelectMenu.Instance.colorTitles[0], PaletteSelectMenu.Instance.GetCurrentColorObject());

        PaletteSelectMenu.Instance.BackButton();
        Host.Wait(2f);
        MainMenu.Instance.BallSelectButton();
        Host.Wait(2f);
        BallSelectMenu balls = BallSelectMenu.Instance;
        // Five moves right run past the end, yet selection lands on index 2.
        for (int i = 0; i < 5; i++)
        {
            balls.MoveBallUIRight();
            Host.Wait(0.3f);
        }
        Host.Wait(1f);
        balls.SelectCurrentBall();
        Assert.Equal(2, GameSettingsManager.BallSelected);
    }

    [Fact]
    public void Localization_EveryLanguageHasEveryKeyAndAMissingKeyIsEmpty()
    {
        string folder = Application.streamingAssetsPath;
        // The expected keys are each item's key in en.json's items array.
        string[] keys = JsonDocument.Parse(File.ReadAllText(Path.Combine(folder, "en.json"))).RootElement
            .GetProperty("items").EnumerateArray().Select(i => i.GetProperty("key").GetString()).ToArray();
        foreach (LANGUAGE language in System.Enum.GetValues(typeof(LANGUAGE)))
        {
            LocalizationManager.LoadLocalizedText(language);
            // Every key must resolve to a non-empty value in every LANGUAGE.
            Assert.All(keys, k => Assert.NotEqual(string.Empty, LocalizationManager.GetLocalizedValue(k)));
        }
        LocalizationManager.LoadLocalizedText(LANGUAGE.en);
        // With English loaded, an unknown key yields an empty value.
        Assert.Equal(string.Empty, LocalizationManager.GetLocalizedValue("no_such_key"));
    }

    [Fact]
    public void RetryFromLastFlag_TakesTheNearestGoalAboveTheBallOtherThanTheLastElseTheLast()
    {
        Play.Fresh();
        var chunks = LevelGenManager.AllLevelChunks;
        GameManager.lastGoal = chunks[1].goal;

        // Just above chunk 0's goal, the nearest goal above other than lastGoal (chunk 1) is chunk
        // 2.
        Play.Ball.transform.position = chunks[0].goal.transform.position + Vector3.up;
        GameManager.RetryFromLastFlag();
        Assert.Equal(chunks[2].goal.ballTarget.position, Play.Ball.transform.position);

        Play.Ball.transform.position = new Vector3(0, 100, 0);
        // At height 100 no other goal qualifies, so the ball goes back to lastGoal's target.
        GameManager.RetryFromLastFlag();
        Assert.Equal(chunks[1].goal.ballTarget.position, Play.Ball.transform.position);
    }

    [Fact]
    public void TimeScale_TheDayKeepsItsPlaceThroughTheSlowDayAndBack()
    {
        Play.Fresh();
        TimeOfDayManager.SetTimeOfDay(0.5f);

        // Going to 0.015 and back to 1 must keep the remapped day at 0.5 to four decimal places.
        TimeOfDayManager.SetTimeScale(0.015f);
        Assert.Equal(0.5f, TimeOfDayManager.Instance.TimeOfDayRemaped, 4);
        TimeOfDayManager.SetTimeScale(1f);
        Assert.Equal(0.5f, TimeOfDayManager.Instance.TimeOfDayRemaped, 4);
    }

    [Fact]
    public void SecondStart_AfterAShotIsNotTheTutorialAndKeepsCoinsAndSettings()
    {
        Play.Fresh();
        Play.Shoot();
        Host.Wait(0.3f);
        PauseButton.Instance.MuteSoundButton();

        Play.Restart();

        // After a shot, the restart begins with a ChunkPad chunk, keeps the 1 coin and keeps
        // effects muted while music stays on.
        Assert.StartsWith("ChunkPad", LevelGenManager.AllLevelChunks[0].name);
        Assert.Equal(1, CoinDisplay.Coins);
        Assert.True(AudioManager.Instance.effectsSource.mute);
        Assert.False(AudioManager.Instance.musicSource.mute);
    }

    [Fact]
    public void Buttons_ASecondPressWithinAQuarterSecondIsIgnoredEvenWhilePaused()
    {
        Play.Fresh();
        Time.timeScale = 0f;

        // Paused, the second back-to-back press is dropped and the third, 0.3 seconds later,
        // counts, giving 2 lines.
        string log = Play.Log(() =>
        {
            MainMenu.Instance.RateButton();
            MainMenu.Instance.RateButton();
            Host.Wait(0.3f);
            MainMenu.Instance.RateButton();
        });

        Assert.Equal(2, log.Split('\n').Count(l => l == "RateButton"));
    }

    [Fact]
    public void Coins_OnlyPickupsCountForTheRoundAndRemovingStopsAtZero()
    {
        Play.Fresh();
        // AddCoin raises the total but not currentRoundCoins.
        CoinDisplay.AddCoin(10);
        Assert.Equal(0, CoinDisplay.Instance.currentRoundCoins);

        // Removing 15 after adding 10 must stop at 0 in both the total and displayText02.
        CoinDisplay.RemoveCoin(15);

        Assert.Equal(0, CoinDisplay.Coins);
        Assert.Equal("0", CoinDisplay.Instance.displayText02.text);
    }
}
