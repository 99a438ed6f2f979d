/*
 * Each fact drives the game from a fresh start: Play.Fresh clears the engine, saved prefs and
 * unlocks, starts the game and runs two seconds, and then Host feeds drags, waits, frame steps and
 * key commands while the asserts read the game's singletons and statics. A challenge is forced by
 * writing its type and target prefs through Play.Challenge, so ChallengeManager.RerequirementsMet
 * can be checked after the action. The service stubs shape several results: an ad finishes before
 * Show returns, every store purchase is declined, and Social keeps each report in Social.reported
 * for the asserts to search.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// One test a feature of the game, from a fresh start as the start program loads it.
/// </summary>
public class FeatureTests
{
    /// <summary>
    /// Expression-bodied, so every use reads MainMenu.Instance again and picks up the menu of the
    /// latest start, not one captured before Play.Fresh or Play.Restart ran.
    /// </summary>
    static MainMenu Menu => MainMenu.Instance;

    [Fact]
    public void Start_BuildsTheTutorialLevelFadesInAndPutsTheBallOnTheStartHole()
    {
        Play.Fresh();

        // Fresh leaves TutorialsDone false, so the first of the three chunks built at start is the
        // tutorial one.
        Assert.Equal(3, LevelGenManager.AllLevelChunks.Count);
        Assert.StartsWith("TutorialChunk", LevelGenManager.AllLevelChunks[0].name);
        Assert.Same(LevelGenManager.AllLevelChunks[0].goal, GameManager.startGoal);
        Assert.Equal(0f, Menu.backgroundObject.material.GetFloat("_Alpha"));
        Assert.True(Menu.titleAnimation.isActive && Menu.mainMenuAnimationBottom.isActive);
        Assert.Equal(GameManager.startGoal.ballTarget.position, Play.Ball.transform.position);
        Assert.True(Play.Ball.gameObject.activeInHierarchy);
        Assert.True(GameManager.Instance.hand.gameObject.activeSelf);
    }

    [Fact]
    public void Play_BackgroundTapTakesTheMenuOutAndBringsScorePauseAndCoinsIn()
    {
        Play.Fresh();
        // Kept so the assert below can show that the camera rose once play began.
        float cameraY = CameraManager.MainCamera.transform.position.y;

        Menu.PlayBackgroundButton();
        // 2.5 s lets the menu go out and the score, pause and coin displays come in before they
        // are checked.
        Host.Wait(2.5f);

        Assert.False(Menu.titleAnimation.isActive);
        Assert.True(ScoreDisplay.Instance.topLeftscoreAnimation.isActive);
        Assert.True(PauseButton.Instance.pauseButtonAnimation.isActive);
        Assert.True(CoinDisplay.Instance.coinTopLeftAnimation.isActive);
        Assert.True(CameraManager.MainCamera.transform.position.y > cameraY);
    }

    [Fact]
    public void Shoot_ADragFliesTheBallAgainstItAndInvertControlFlipsIt()
    {
        Play.Fresh();
        // The ball flies against the drag at a fiftieth of its length: -60 and -475 become 1.2 and
        // 9.5.
        Host.Drag(-60, -475);
        Assert.Equal(new Vector3(1.2f, 9.5f, 0).ToString(), Play.Ball.GetVelocity().ToString());
        Assert.True(Play.Ball.ballImages[1].gameObject.activeSelf && !Play.Ball.ballImages[0].gameObject.activeSelf);
        // The first shot marks the tutorial done and hides the pointing hand.
        Assert.True(GameSettingsManager.TutorialsDone);
        Assert.False(GameManager.Instance.hand.gameObject.activeSelf);

        // A second Fresh clears the saved prefs, so InvertControl is set only after the start; the
        // same drag then gives -1.2 and -9.5, the ball moving the way the finger went.
        Play.Fresh();
        GameSettingsManager.InvertControl = true;
        Host.Drag(-60, -475);
        Assert.Equal(new Vector3(-1.2f, -9.5f, 0).ToString(), Play.Ball.GetVelocity().ToString());
    }

    [Fact]
    public void Goal_TheBallRestingInTheNextHoleScores()
    {
        Play.Fresh();
        // Hole challenge with a target of one goal.
        Play.Challenge(0, 1);

        Host.Drag(-60, -475);
        // Polls at most 4 × 60 = 240 frames for the score.
        Assert.True(Play.Until(() => ScoreDisplay.CurrentScore == 1, 4f));

        Assert.Equal(1, ScoreDisplay.TopScore);
        Assert.Equal("1", ScoreDisplay.Instance.displayTextCurrent1.text);
        Assert.Same(LevelGenManager.AllLevelChunks[1].goal, GameManager.lastGoal);
        Assert.Contains(Object.FindObjectsOfType<ScorePopup>(), p => p.text.text == "1");
        // The Social stub records the goals achievement reported at 100 percent.
        Assert.Contains("progress ACHIEVEMENT_ID_GOALS_1 100", Social.reported);
        Assert.True(ChallengeManager.RerequirementsMet());
        // After a further second the ball has been set exactly onto the scoring hole's target.
        Host.Wait(1f);
        Assert.Equal(GameManager.lastGoal.ballTarget.position, Play.Ball.transform.position);
    }

    [Fact]
    public void Coins_ATouchedCoinPaysItsValueSavedAndCounted()
    {
        Play.Fresh();
        // Coin challenge with a target of six.
        Play.Challenge(1, 6);
        Play.Shoot();
        Assert.Equal(1, CoinDisplay.Coins);

        // Dropping the ball onto Coin5 raises the count from 1 to 6, so that coin pays 5, and the
        // new total is saved under "coins" and shown.
        Play.Drop(Play.Find<Coin>("Coin5").transform.position);
        Host.Frames(3);

        Assert.Equal(6, CoinDisplay.Coins);
        Assert.Equal(6, PlayerPrefs.GetInt("coins"));
        Assert.Equal("6", CoinDisplay.Instance.displayText01.text);
        Assert.True(ChallengeManager.RerequirementsMet());
    }

    [Fact]
    public void Pieces_BouncePadLaunchesStickySurfaceHoldsCloudCounts()
    {
        Play.Fresh();
        // One more chunk is loaded, and a frame run, before the pieces are looked up by name.
        LevelGenManager.LoadNextChunk();
        Host.Frames(1);

        Play.Drop(Play.Find<BouncePad>("BouncePad").transform.position + new Vector3(0, 0.6f, 0));
        // The pad must push the ball up faster than 5 units a second within 60 frames.
        Assert.True(Play.Until(() => Play.Ball.GetVelocity().y > 5f, 1f));
        // The bounce challenge is set only after the bounce and still reads as met.
        Play.Challenge(2, 1);
        Assert.True(ChallengeManager.RerequirementsMet());

        StickyStuff sticky = Play.Find<StickyStuff>("Sticky");
        // Dropped just beside the sticky surface; half a second later the ball is its child and
        // grounded.
        Play.Drop(sticky.transform.position + new Vector3(0.3f, 0, 0));
        Host.Wait(0.5f);
        Assert.Same(sticky.transform, Play.Ball.transform.parent);
        Assert.True(Play.Ball.IsGrounded() && sticky.hasStuckOnce);
        Play.Challenge(3, 1);
        Assert.True(ChallengeManager.RerequirementsMet());

        // Bounce, stick and cloud are challenge types 2, 3 and 4 in Play.Challenge's order.
        Play.Drop(Play.Find<CloudTrigger>("Cloud").transform.position + new Vector3(0, 0.6f, 0));
        Host.Wait(0.5f);
        Play.Challenge(4, 1);
        Assert.True(ChallengeManager.RerequirementsMet());
    }

    [Fact]
    public void Level_ChunksLoadAboveAsTheCameraRises()
    {
        Play.Fresh();
        Menu.PlayBackgroundButton();

        Host.Wait(1f);
        var chunks = LevelGenManager.AllLevelChunks;
        Assert.Equal(4, chunks.Count);
        // A new chunk sits right on top of the one below: its y is the lower chunk's y plus that
        // chunk's height.
        Assert.Equal(chunks[2].transform.position.y + chunks[2].height, chunks[3].transform.position.y);

        // Fourteen more seconds of rising camera bring a fifth chunk.
        Host.Wait(14f);
        Assert.Equal(5, chunks.Count);
    }

    [Fact]
    public void Fail_TheBallFallingOutReportsTheTopScoreThenRetryThenChallengeMenu()
    {
        Play.Fresh();
        Play.Shoot();

        // Play.Die drops the ball into the trigger below the camera.
        Play.Die();

        Assert.False(Play.Ball.gameObject.activeSelf);
        // The single shot's score of 1 goes to the leaderboard.
        Assert.Contains("score 1 YOUR_LEADERBOARD_ID", Social.reported);
        Assert.False(PlayerInput.CanTakeInput);
        // The retry menu comes 1.5 s after the fall; six seconds later it leaves and the challenge
        // menu takes its place.
        Host.Wait(1.5f);
        Assert.True(Menu.retryMenu.isActive);
        Host.Wait(6f);
        Assert.False(Menu.retryMenu.isActive);
        Assert.True(Menu.challengeMenu.isActive);
    }

    [Fact]
    public void Retry_TheButtonShowsTheAdThenTheBallRestartsAtAHole()
    {
        Play.Fresh();
        Play.Shoot();
        Play.Shoot();
        // A short sideways drag after two goals that the test waits on, for up to 480 frames,
        // until the retry menu shows.
        Host.Drag(-150, -50);
        Assert.True(Play.Until(() => Menu.retryMenu.isActive, 8f));

        // The ad stub answers Finished before Show returns, so the ball is back and input is open
        // as soon as the button returns.
        Menu.retryMenu.RetryButton();

        Assert.True(GameManager.Instance.retryWithAd);
        Assert.False(Menu.retryMenu.isActive);
        Assert.True(Play.Ball.gameObject.activeSelf && PlayerInput.CanTakeInput);
        Assert.Contains(LevelGenManager.AllLevelChunks, c => c.goal.ballTarget.position.Equals(Play.Ball.transform.position));
        Camera camera = CameraManager.MainCamera;
        // The ball is set on a hole inside the lower half of the view, between the camera's y less
        // its orthographic size and the camera's y.
        Assert.InRange(Play.Ball.transform.position.y, camera.transform.position.y - camera.orthographicSize, camera.transform.position.y);
    }

    [Fact]
    public void ChallengeMenu_MetGivesTheRewardAndANewChallengeNotMetGoesToTheDeathMenu()
    {
        Play.Fresh();
        // The goal from Shoot meets this hole challenge before the challenge menu is brought in.
        Play.Challenge(0, 1);
        Play.Shoot();
        MainMenu.ChallengeMenuIn();
        Host.Wait(1f);

        // The first tap pays the reward and sets a new challenge whose text starts again at "0 /
        // ".
        Menu.challengeMenu.BackgroundButton();

        Assert.True(Play.Find<NotificationPopupReward>("RewardPopup").gameObject.activeSelf);
        Assert.False(ChallengeManager.RerequirementsMet());
        Assert.Contains("\n0 / ", ChallengeManager.Instance.challengeText.text);
        Host.Wait(0.5f);
        // Half a second on, a second tap moves from the challenge menu to the death menu.
        Menu.challengeMenu.BackgroundButton();
        Assert.False(Menu.challengeMenu.isActive);
        Assert.True(Menu.deathMenu.isActive);
    }

    [Fact]
    public void DeathMenuGift_FreeGiftThenHundredCoinsThenAdAndTheTimerText()
    {
        Play.Fresh();
        MainMenu.DeathMenuIn();
        Host.Wait(0.5f);
        DeathMenu death = Menu.deathMenu;

        // The first press is the free gift of 20 coins.
        death.RewardButton();
        Assert.Equal(20, CoinDisplay.Coins);
        Host.Frames(1);
        // One frame later the timer text reads 2:29:5 followed by a last digit.
        Assert.StartsWith("Free gift\n2:29:5", death.freeTimerText.text);

        NotificationManager.Instance.CloseButton();
        // 20 + 80 makes 100 coins; the second press spends all of them and unlocks one item that
        // was locked.
        CoinDisplay.AddCoin(80);
        int locked = UnlockManager.UnlockDictionary.Keys.Count(k => !UnlockManager.GetUnlockState(k));
        Host.Wait(0.5f);
        death.RewardButton();
        Assert.Equal(0, CoinDisplay.Coins);
        Assert.Equal(locked - 1, UnlockManager.UnlockDictionary.Keys.Count(k => !UnlockManager.GetUnlockState(k)));

        NotificationManager.Instance.CloseButton();
        // With no coins left the third press takes the ad path, and the finished ad adds this
        // round's 7 coins to 0.
        CoinDisplay.Instance.currentRoundCoins = 7;
        Host.Wait(0.5f);
        death.RewardButton();
        Assert.Equal(7, CoinDisplay.Coins);
    }

    [Fact]
    public void BackToStart_TapOnTheDeathMenuFadesToANewLevelAndMenu()
    {
        Play.Fresh();
        // The shot finishes the tutorial, so the new level after the tap starts with a ChunkPad
        // chunk, not the tutorial.
        Play.Shoot();
        MainMenu.DeathMenuIn();
        Host.Wait(0.5f);

        Menu.PlayBackgroundButton();
        Host.Wait(3f);

        Assert.False(Menu.deathMenu.isActive);
        Assert.False(Menu.deathMenu.deathAnimation.gameObject.activeSelf || Menu.titleAnimation.isActive);
        // Unity's overloaded == makes a destroyed chunk compare equal to null, so this finds
        // leftover destroyed chunks in the list.
        Assert.All(LevelGenManager.AllLevelChunks, c => Assert.True(c != null));
        Assert.StartsWith("ChunkPad", LevelGenManager.AllLevelChunks[0].name);
        Assert.Equal(0, ScoreDisplay.CurrentScore);
        Assert.True(Menu.mainMenuAnimationTop.isActive);
        Assert.Equal(GameManager.startGoal.ballTarget.position, Play.Ball.transform.position);
    }

    [Fact]
    public void BallSelect_CarouselSelectsOwnedBallsAndTheStoreDeclinesLockedOnes()
    {
        Play.Fresh();
        Menu.BallSelectButton();
        Host.Wait(2f);
        BallSelectMenu menu = BallSelectMenu.Instance;

        // A 400-pixel drag to the left swipes the carousel on by one card; the centred card's
        // title alpha goes above 1.
        Host.Drag(-400, 0);
        Host.Wait(1f);
        Assert.True(menu.ballUIObjects[1].titleGroup.alpha > 1f);
        menu.MoveBallUIRight();
        Host.Wait(1f);
        Assert.True(menu.ballUIObjects[2].titleGroup.alpha > 1f);

        menu.ballUIObjects[1].PurchaseButton();
        var purchase = Play.Find<NotificationPopupPurchase>("PurchasePopup");
        Assert.Equal("ember.ball", purchase.notification.storeID);
        // The declining store stub calls OnPurchaseFailed, and the reason name shows up in what
        // the game logs.
        Assert.Contains("PaymentDeclined", Play.Log(() => purchase.PurchaseButton()));
        Assert.False(UnlockManager.GetUnlockState("ember.ball"));

        Product frost = IAPManager.Controller.products.WithID("frost.ball");
        // Calling ProcessPurchase directly grants frost.ball, as a completed purchase would, and
        // selects ball 2.
        IAPManager.Instance.ProcessPurchase(new PurchaseEventArgs(frost));
        Assert.Equal(2, GameSettingsManager.BallSelected);
        menu.BackButton();
        Host.Wait(3f);
        Assert.Equal("Frost", Play.Ball.ballName);
    }

    [Fact]
    public void PaletteSelect_OwnedOptionsApplyLockedOnesAskToBuyAndTheCycleNeedsAllThree()
    {
        Play.Fresh();
        Menu.PaletteSelectButton();
        Host.Wait(2f);
        var cards = PaletteSelectMenu.Instance.colorTitles;
        Material platform = ColorPaletteManager.Instance.materialGroups[0].materials[0];

        // An owned option applies at once: the first platform material takes the palette's first
        // colour and the dusk index is saved.
        cards[0].DuskButton();
        Assert.Equal(cards[0].colorPalette.colors01[0], platform.GetColor("_Color"));
        Assert.Equal((int)COLOR_OPTION.dusk, GameSettingsManager.SubColorPaletteIndex);

        cards[0].DayNightCycleButton();
        Assert.True(TimeOfDayManager.Instance.dayNightCycleEnabled);
        // Moving the carousel makes the centred card's palette current.
        PaletteSelectMenu.Instance.MoveColorUIRight();
        Host.Wait(1f);
        Assert.Same(cards[1].colorPalette, ColorPaletteManager.CurrentPalette);

        // A locked option opens the purchase popup for its store id instead of applying.
        cards[1].DayButton();
        Assert.Equal("sunset.day", Play.Find<NotificationPopupPurchase>("PurchasePopup").notification.storeID);
        NotificationManager.Instance.CloseButton();
        // The cycle needs day, dusk and night all unlocked on that palette, so here it shows the
        // error.
        cards[1].DayNightCycleButton();
        Assert.Equal("Unlock day, dusk and night to use the cycle", Play.Find<NotificationPopupError>("ErrorPopup").text.text);
        NotificationManager.Instance.CloseButton();

        PaletteSelectMenu.Instance.BackButton();
        Host.Wait(3f);
        // After leaving the menu there is exactly one live tutorial chunk.
        Assert.Equal(1, LevelGenManager.AllLevelChunks.Count(c => c != null && c.name.StartsWith("TutorialChunk")));
    }

    [Fact]
    public void DayNight_TimeAdvancesColoursBlendAndPhaseCallbacksFire()
    {
        Play.Fresh();
        GameSettingsManager.SubColorPaletteIndex = (int)COLOR_OPTION.day_night_cycle;
        // Restart keeps the prefs, so the new start reads the cycle option saved just above.
        Play.Restart();
        string phases = string.Empty;
        TimeOfDayManager.dayExit += () => phases += "dayExit ";
        TimeOfDayManager.duskEnter += () => phases += "duskEnter ";
        Material platform = ColorPaletteManager.Instance.materialGroups[0].materials[0];
        // Time is set a little before the end of day so the next four seconds cross into dusk.
        TimeOfDayManager.SetTimeOfDay(0.43f);
        Host.Frames(2);
        Color before = platform.GetColor("_Color");

        Host.Wait(4f);

        // Each phase callback fires once, day's exit before dusk's entry.
        Assert.Equal("dayExit duskEnter ", phases);
        Assert.Equal(TIME_OF_DAY_STATE.dusk, TimeOfDayManager.CurrentTimeOfDayState);
        Assert.NotEqual(before, platform.GetColor("_Color"));
    }

    [Fact]
    public void Pause_StopsTimeTogglesSettingsAndRestoresNothingUnpaid()
    {
        Play.Fresh();
        Play.Shoot();
        PauseButton pause = PauseButton.Instance;

        pause.PauseButtonPressed();
        Assert.True(PauseButton.IsPaused && AudioManager.Instance.lowPass.enabled);
        Host.Drag(-60, -475);
        // A drag while paused leaves the ball still.
        Assert.Equal(Vector3.zero, Play.Ball.GetVelocity());
        float cameraY = CameraManager.MainCamera.transform.position.y;
        // Seven presses, each after 0.3 s, about 2.1 s in all, during which the paused camera must
        // not move.
        foreach (System.Action toggle in new System.Action[] { pause.BloomButton, pause.LineOnBallButton, pause.InvertControlButton, pause.MuteSoundButton, pause.MuteMusicButton, pause.RestorePurchasesButton, pause.LoginButton })
        {
            Host.Wait(0.3f);
            toggle();
        }
        Assert.Equal(cameraY, CameraManager.MainCamera.transform.position.y);
        Assert.True(GameSettingsManager.Bloom && GameSettingsManager.LineOnBall && GameSettingsManager.InvertControl);
        Assert.True(AudioManager.Instance.effectsSource.mute && AudioManager.Instance.musicSource.mute);
        int heard = AudioManager.Instance.effectsSource.played.Count;
        Host.Wait(0.3f);
        // With effects muted, a further button press adds no clip to the played list.
        pause.BloomButton();
        Assert.Equal(heard, AudioManager.Instance.effectsSource.played.Count);
        // Restore finds nothing to grant, since no stub product holds a receipt.
        Assert.False(UnlockManager.GetUnlockState("ember.ball"));

        pause.UnpauseButtonPresed();
        Assert.Equal(1f, Time.timeScale);
        Assert.False(PauseButton.IsPaused || AudioManager.Instance.lowPass.enabled);

        CoinDisplay.AddCoin(30);
        Host.Wait(0.3f);
        // The reset clears coins, top score and the tutorial flag but keeps the settings and
        // palette choice saved earlier.
        pause.ResetPregress();
        Host.Wait(3f);
        Assert.Equal(0, CoinDisplay.Coins);
        Assert.Equal(0, ScoreDisplay.TopScore);
        Assert.StartsWith("TutorialChunk", LevelGenManager.AllLevelChunks[0].name);
        Assert.True(GameSettingsManager.InvertControl && GameSettingsManager.SoundMuted);
        Assert.Equal((int)COLOR_OPTION.day_night_cycle, GameSettingsManager.SubColorPaletteIndex);
    }

    [Fact]
    public void MainMenuButtons_RateShareSettingsAchievementsLeaderboard()
    {
        Play.Fresh();
        Play.Shoot();
        GameManager.GoalMissed();
        var log = new System.Text.StringBuilder();
        // Play.Log catches what each button writes to the console.
        foreach (System.Action button in new System.Action[] { Menu.RateButton, () => Menu.ShareButton(), Menu.SettingsButton, Menu.SowAchvments, Menu.ShowLeaderBoard })
        {
            Host.Wait(0.3f);
            log.Append(Play.Log(button));
        }

        Assert.Contains("OpenURL: market://details?id=APP_ID_PLACEHOLDER", log.ToString());
        // The share text carries the top score of 1 set by the shot.
        Assert.Matches("Share: My top score in \\S+ is 1\\r?\\n", log.ToString());
        Assert.True(Play.Find<NotificationPopupSettings>("SettingsPopup").gameObject.activeSelf);
        Assert.Contains("achievements shown", Social.reported);
        Assert.Contains("ShowLeaderBoard Button", log.ToString());
        // Each of the five buttons plays the forward click once.
        Assert.Equal(5, AudioManager.Instance.effectsSource.played.Count(c => c == AudioManager.Instance.buttonForwardClip));
    }

    [Fact]
    public void Language_KeysSwitchEveryLocalizedText()
    {
        Play.Fresh();
        Text tapToPlay = Play.Find<LocalizedText>("tap_to_play").GetComponent<Text>();
        // A coin challenge with target 30, so its text must be rebuilt in the new language too.
        Play.Challenge(1, 30);

        // Key 4 switches to German and key 0 back to English.
        Host.Command("key 4");
        Assert.Equal("Tippen zum Spielen", tapToPlay.text);
        Assert.StartsWith("Sammle 30", ChallengeManager.Instance.challengeText.text);
        Host.Command("key 0");
        Assert.Equal("Tap to play", tapToPlay.text);
    }

    [Fact]
    public void Popups_QueuedOneAtATimeAndCancelUndoesOnlyAColourReward()
    {
        Play.Fresh();
        // With both balls unlocked and dusk picked, the reward shown changes the platform colour
        // as soon as it appears.
        UnlockManager.Unlock("ember.ball");
        UnlockManager.Unlock("frost.ball");
        PaletteSelectMenu.Instance.colorTitles[0].DuskButton();
        Host.Frames(2);
        Material platform = ColorPaletteManager.Instance.materialGroups[0].materials[0];
        Color before = platform.GetColor("_Color");
        var reward = Play.Find<NotificationPopupReward>("RewardPopup");

        NotificationManager.AddMessage(new NotificationContent(MESSAGE_TYPE.reward));
        // Only one popup is open at a time; the error waits hidden until the reward is cancelled.
        NotificationManager.AddMessage(new NotificationContent(MESSAGE_TYPE.error, "queued"));
        var error = Play.Find<NotificationPopupError>("ErrorPopup");
        Assert.False(error.gameObject.activeSelf);
        Assert.NotEqual(before, platform.GetColor("_Color"));
        // Cancelling the colour reward puts back the colour from before, then the queued error
        // shows.
        reward.CancleButton();
        Assert.Equal(before, platform.GetColor("_Color"));
        Assert.Equal("queued", error.text.text);

        NotificationManager.Instance.CloseButton();
        NotificationManager.AddMessage(new NotificationContent(MESSAGE_TYPE.reward));
        Color kept = platform.GetColor("_Color");
        // A reward closed, not cancelled, keeps its colour; cancelling a coin reward afterwards
        // leaves that colour alone.
        NotificationManager.Instance.CloseButton();
        NotificationManager.AddMessage(new NotificationContent(MESSAGE_TYPE.rewardCoin));
        reward.CancleButton();
        Assert.Equal(kept, platform.GetColor("_Color"));
    }

    [Fact]
    public void Popups_TheOnesNoMessageNamesWorkWhenShown()
    {
        Play.Fresh();
        // The coin reward pays between 10 and 50 coins.
        Show<NotificationPopupRewardCoin>("RewardCoinPopup", MESSAGE_TYPE.rewardCoin);
        Assert.InRange(CoinDisplay.Coins, 10, 50);

        int locked = UnlockManager.UnlockDictionary.Keys.Count(k => !UnlockManager.GetUnlockState(k));
        var item = Show<NotificationPopupRewardItem>("RewardItemPopup", MESSAGE_TYPE.reward);
        item.PurchaseButton();
        // After 1.5 s the icon and unlock text are back at scale one.
        Host.Wait(1.5f);
        Assert.Equal(locked - 1, UnlockManager.UnlockDictionary.Keys.Count(k => !UnlockManager.GetUnlockState(k)));
        Assert.Equal(Vector3.one, item.rewardIcon.transform.localScale);
        Assert.Equal(Vector3.one, item.unlockText.transform.localScale);

        Assert.True(Show<NotificationPopupRetry>("RetryPopup", MESSAGE_TYPE.error).adButton.activeSelf);

        RewardMenu rewardMenu = Object.FindObjectOfType<RewardMenu>();
        rewardMenu.Play();
        Assert.True(ChallengeMenu.Instance.isActive && rewardMenu.isActive);
        // Closing the reward menu leaves the challenge menu and the play background button in
        // place.
        rewardMenu.CLoseButton();
        Assert.True(ChallengeMenu.Instance.isActive && Menu.playBackgroundButton.gameObject.activeSelf);
        Assert.False(rewardMenu.isActive);
    }

    /// <summary>
    /// Finds the popup even when inactive, turns it on, then hands it content of the given type.
    /// </summary>
    static T Show<T>(string _name, MESSAGE_TYPE _type) where T : NotificationPopup
    {
        T popup = Play.Find<T>(_name);
        popup.gameObject.SetActive(true);
        popup.EnableWithContent(new NotificationContent(_type));
        return popup;
    }

    [Fact]
    public void TopBar_IapPanelPauseAndRestartStartsTime()
    {
        Play.Fresh();
        TopBarButtons bar = Object.FindObjectOfType<TopBarButtons>();

        // The test IAP panel is switched on and off by these buttons.
        bar.OpenTestIAP();
        Assert.True(bar.iapObject.activeSelf);
        bar.CloseTestIAP();
        Assert.False(bar.iapObject.activeSelf);

        // Pausing stops time and relabels the button "Play"; Restart sets time back to 1.
        bar.Pause();
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal("Play", bar.pauseText.text);
        bar.Restart();
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void ScenePieces_AnimateFlashCountScrollSpinAndKeepOrDropTheirObjects()
    {
        Play.Fresh();
        var prop = Play.Find<AnimatedProp>("Flower").GetComponent<SpriteRenderer>();
        Material water = Play.Find<Water>("Water").GetComponent<Renderer>().material;
        var flash = Object.FindObjectOfType<ColorFlash>();
        Sprite frame = prop.sprite;
        Vector2 offset = water.GetTextureOffset("_MainTex");
        Color flashColor = flash.image.color;
        Host.Wait(0.8f);
        Assert.NotSame(frame, prop.sprite);
        // Over 0.8 s the water's x offset moves 0.5 per second, 0.4 in all, while y follows
        // PingPong of time × 0.25.
        Assert.Equal(offset.x + 0.8f * 0.5f, water.GetTextureOffset("_MainTex").x, 4);
        Assert.Equal(Mathf.PingPong(Time.time * 0.25f, 1), water.GetTextureOffset("_MainTex").y, 4);
        Assert.NotEqual(flashColor, flash.image.color);
        // Every DestroyOnAwake object is gone, inactive ones included.
        Assert.Empty(Object.FindObjectsOfType<DestroyOnAwake>(true));

        // With the time scale at 0, the spin animation still advances.
        Time.timeScale = 0f;
        var spinner = Object.FindObjectOfType<TimeScaleIndependentAnimation>().GetComponent<Animation>()["spin"];
        float spun = spinner.normalizedTime;
        Host.Wait(0.25f);
        Assert.NotEqual(spun, spinner.normalizedTime);
        Time.timeScale = 1f;

        Host.Command("key up");
        Host.Frames(2);
        // After key up and two frames the wheel's motion amount reads 0.01, to three places.
        Assert.Equal(0.01f, Object.FindObjectOfType<ExampleWheelController>().motionVectorRenderer.material.GetFloat("_MotionAmount"), 3);

        var tint = Menu.retryMenu.backgroundTint.GetComponent<Image>();
        Menu.retryMenu.backgroundTint.AnimateIn();
        Host.Wait(2.5f);
        // The tint fades in to half alpha.
        Assert.Equal(0.5f, tint.color.a);
        GameObject root = Object.FindObjectOfType<DontDistroyObject>().gameObject;
        // The object marked DontDistroyObject outlives the move to the reset scene.
        GameManager.GoToResetScene();
        Host.Frames(2);
        Assert.True(root != null);
    }

    [Fact]
    public void Library_ProGridsMasksAndUnitsAndPostFxMaterialsAreCachedAndDestroyed()
    {
        var v = new Vector3(2, 3, 4);
        // InverseAxisMask with NegY zeroes y, (2, 3, 4) giving (2, 0, 4); AxisMask with Z keeps
        // only z.
        Assert.Equal(new Vector3(2, 0, 4).ToString(), ProGrids.pg_Enum.InverseAxisMask(v, ProGrids.Axis.NegY).ToString());
        Assert.Equal(new Vector3(0, 0, 4).ToString(), ProGrids.pg_Enum.AxisMask(v, ProGrids.Axis.Z).ToString());
        Assert.Equal(0.3048f, ProGrids.pg_Enum.SnapUnitValue(ProGrids.SnapUnit.Foot));
        Assert.Equal(0.9144f, ProGrids.pg_Enum.SnapUnitValue(ProGrids.SnapUnit.Yard));
        // 2 + 3 + 4 = 9.
        Assert.Equal(9f, ProGrids.PGExtensions.Sum(v));

        Play.Fresh();
        // The shader is registered first so the factory can find it by name.
        EngineHost.LoadShader("Hidden/Post FX/Uber");
        var factory = new UnityEngine.PostProcessing.MaterialFactory();
        Material uber = factory.Get("Hidden/Post FX/Uber");
        // A second Get of the same shader returns the cached material.
        Assert.Same(uber, factory.Get("Hidden/Post FX/Uber"));
        Assert.Equal("PostFX - Uber", uber.name);
        // An unknown shader name throws ArgumentException.
        Assert.Throws<System.ArgumentException>(() => factory.Get("Hidden/Missing"));
        factory.Dispose();
        Host.Frames(1);
        // Dispose destroys the material; Unity destroys objects at the end of the frame, so a
        // frame is run before it compares null.
        Assert.True(uber == null);
        Assert.True(ProGrids.PGExtensions.InFrustum(CameraManager.MainCamera, Play.Ball.transform.position));
    }
}
