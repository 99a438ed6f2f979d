/*
 * Builds the game's main scene in code for the host to load. Build first makes the shared sprite
 * materials and the prefabs, then the managers, camera, level chunks, palettes, audio and menus,
 * all under one root, setting by hand only the values that matter. The helpers Child, Make and
 * Filled create child objects, and Fill then gives every still-empty serialized reference a fresh
 * object, curve or asset. Build sets platformMaterial and popup early because Box, Water and Coin
 * read them, so its steps must keep that order. Buttons is the table Host.Press looks up to find
 * which object stands for a handler's button.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The main scene, built in code as the editor would have saved it: one root kept across loads with
/// every manager and menu, the level chunk, ball and effect prefabs, and blank art. Fill gives the
/// plain UI references (texts, images, buttons, objects, curves, clips) new child objects, so only
/// what matters is stated here.
/// </summary>
public static class MainScene
{
    /// <summary>
    /// Assigned at the top of Build and read by Box and Water. Any chunk helper run before that
    /// assignment would leave boxes without a material, and Water would throw when it reads the
    /// shader.
    /// </summary>
    static Material platformMaterial;
    /// <summary>
    /// Built before any chunk so that every Coin and the ScoreDisplay point at this same prefab.
    /// </summary>
    static ScorePopup popup;

    /// <summary>
    /// The scene's buttons: each handler they are wired to, with the field of its script that holds
    /// the button's object (empty: the script's own object).
    /// </summary>
    public static readonly Dictionary<string, string> Buttons = new Dictionary<string, string>
    {
        { "MainMenu.PlayBackgroundButton", "playBackgroundButton" }, { "MainMenu.RateButton", "mainMenuAnimationTop" },
        { "MainMenu.ShareButton", "mainMenuAnimationTop" }, { "MainMenu.SowAchvments", "mainMenuAnimationTop" },
        { "MainMenu.ShowLeaderBoard", "mainMenuAnimationTop" }, { "MainMenu.SettingsButton", "mainMenuAnimationBottom" },
        { "MainMenu.BallSelectButton", "mainMenuAnimationBottom" }, { "MainMenu.PaletteSelectButton", "mainMenuAnimationBottom" },
        { "PauseButton.PauseButtonPressed", "pauseButtonAnimation" }, { "PauseButton.UnpauseButtonPresed", "unpauseButton" },
        { "PauseButton.BloomButton", "buttonAnimation" }, { "PauseButton.LineOnBallButton", "buttonAnimation" },
        { "PauseButton.InvertControlButton", "buttonAnimation" }, { "PauseButton.ResetTutorials", "buttonAnimation" },
        { "PauseButton.MuteSoundButton", "buttonAnimation" }, { "PauseButton.MuteMusicButton", "buttonAnimation" },
        { "PauseButton.RestorePurchasesButton", "buttonAnimation" }, { "PauseButton.ResetAppButton", "buttonAnimation" },
        { "PauseButton.LoginButton", "buttonAnimation" }, { "PauseButton.ResetPregress", "buttonAnimation" },
        { "RetryMenu.RetryButton", "videoButton" }, { "RetryMenu.CLoseButton", "backgroundButton" },
        { "ChallengeMenu.BackgroundButton", "backgroundButton" }, { "DeathMenu.RewardButton", "giftBackground" },
        { "BallSelectMenu.MoveBallUIRight", "rightButton" }, { "BallSelectMenu.MoveColorUILeft", "leftButton" },
        { "BallSelectMenu.BackButton", "topButtons" }, { "BallUIObject.PurchaseButton", "buttonGroup" },
        { "PaletteSelectMenu.MoveColorUIRight", "rightButton" }, { "PaletteSelectMenu.MoveColorUILeft", "leftButton" },
        { "PaletteSelectMenu.BackButton", "topButtons" }, { "ColorPaletteUIObject.DayButton", "dayImage" },
        { "ColorPaletteUIObject.DuskButton", "duskImage" }, { "ColorPaletteUIObject.NightButton", "nightImage" },
        { "ColorPaletteUIObject.DayNightCycleButton", "dayNightCycleImage" }, { "ColorPaletteUIObject.OneButton", "oneImage" },
        { "ColorPaletteUIObject.LeftButton", "leftButton" }, { "ColorPaletteUIObject.RightButton", "rightButton" },
        { "NotificationManager.CloseButton", "" }, { "NotificationPopupPurchase.PurchaseButton", "" },
        { "NotificationPopupReward.CloseButton", "backgroundButton" }, { "NotificationPopupReward.CancleButton", "cancleButton" },
        { "TopBarButtons.Restart", "" }, { "TopBarButtons.OpenTestAd", "" }, { "TopBarButtons.OpenTestAdReward", "" },
        { "TopBarButtons.OpenTestIAP", "" }, { "TopBarButtons.CloseTestIAP", "iapObject" }, { "TopBarButtons.Pause", "" }
    };

    /// <summary>
    /// Order matters here: materials and the popup prefab come first, then the balls, then the
    /// managers that reference them. Each menu is filled before the next step reads fields that
    /// Fill created.
    /// </summary>
    public static void Build()
    {
        // All the scene's materials share this one shader. Each is a separate instance, so
        // changing the colour of one, such as the platform material, leaves the others alone.
        Shader sprites = EngineHost.LoadShader("Sprites/Default");
        platformMaterial = new Material(sprites) { name = "Platform" };
        var skyMaterial = new Material(sprites) { name = "Sky" };
        var propMaterial = new Material(sprites) { name = "Prop" };

        // Every manager, the camera and the canvas hang under this root, so the DontDistroyObject
        // on it covers the whole scene.
        var root = new GameObject("Game");
        root.AddComponent<DontDistroyObject>();
        Transform game = root.transform;

        // Prefabs.
        popup = Prefab(Filled<ScorePopup>(null, "ScorePopup"));
        // A single dirt impact prefab is shared by all three balls.
        var dirtImpact = Prefab(new GameObject("DirtImpact", typeof(SpriteRenderer), typeof(ParticleSystem)));
        dirtImpact.GetComponent<SpriteRenderer>().sharedMaterial = new Material(sprites) { name = "Dirt" };
        // balls[0] becomes GameManager's ballPrefab, and this same list is handed to the ball
        // select menu below.
        var balls = new List<Ball>
        {
            BallPrefab("Classic", "classic.ball", "ball_classic", dirtImpact),
            BallPrefab("Ember", "ember.ball", "ball_ember", dirtImpact),
            BallPrefab("Frost", "frost.ball", "ball_frost", dirtImpact)
        };

        // Managers.
        var hand = Make<HandAnimation>(game, "Hand");
        var gameManager = Make<GameManager>(game, "GameManager");
        // ballPrefab and bounceCurve are not public, so Set writes them by reflection. Set
        // searches non-public fields only, so it finds neither if they are made public.
        Set(gameManager, "ballPrefab", balls[0]);
        // Three keys (0,0), (0.5,1) and (1,0): the curve rises to 1 halfway through and falls back
        // to 0.
        Set(gameManager, "bounceCurve", Curve(0, 0, 0.5f, 1, 1, 0));
        gameManager.hand = hand;
        // Both arrays are left empty rather than null, so nothing is switched on or off at start.
        gameManager.enableOnStart = new GameObject[0];
        gameManager.disableOnStart = new GameObject[0];
        gameManager.BallDeathParticlePrefab = Prefab(new GameObject("BallDeath", typeof(ParticleSystem)));
        Make<InputW>(game, "InputW");
        Make<PlayerInput>(game, "PlayerInput");
        Make<UnlockManager>(game, "UnlockManager");
        Make<SocialManager>(game, "SocialManager");
        Make<IAPManager>(game, "IAPManager");

        var camera = new GameObject("Main Camera", typeof(Camera));
        camera.transform.SetParent(game);
        // z of -10 puts the camera in front of the 2D pieces, which all sit at z 0.
        camera.transform.position = new Vector3(0, 3, -10);
        var cameraManager = camera.AddComponent<CameraManager>();
        // Keys (0,1), (0.5,1.05) and (1,1): the camera size swells by 5 percent at the midpoint
        // and returns to normal.
        cameraManager.cameraSizeCurve = Curve(0, 1, 0.5f, 1.05f, 1, 1);
        GameObject outOfBounds = Child(camera.transform, "OutOfBounds");
        // The ball is taken out through this tag, and the collider is a trigger so it does not
        // stop the ball.
        outOfBounds.tag = "OutOfBounds";
        cameraManager.bottomCollider = outOfBounds.AddComponent<BoxCollider2D>();
        cameraManager.bottomCollider.isTrigger = true;
        // UpdateCameraAspect keeps the box's centre about 5 below the screen's bottom edge, so a
        // box 10 high takes the ball as soon as it leaves the screen.
        cameraManager.bottomCollider.size = new Vector2(30, 10);

        var level = Make<LevelGenManager>(game, "LevelGenManager");
        // The tutorial cup sits left of centre at x -1.6, with one coin worth 1 at (-1, 4.6),
        // above the chunk's 3.5 height.
        level.tutorialChunk = Chunk("TutorialChunk", -1.6f, c => Coin(c, 1, -1f, 4.6f));
        // The cup is centred. A bounce pad sits low on the left at (-2.3, 1.2) and a flower prop
        // on the right at (2.2, 2.5).
        level.chunkPrefabs.Add(Chunk("ChunkPad", 0f, c =>
        {
            BouncePad(c, -2.3f, 1.2f);
            Prop(c, 2.2f, 2.5f);
        }));
        // The cup is on the right at 1.6. The sticky area at (-1.8, 2.2) has water below it at
        // (-1.8, 0.3), and a coin worth 5 sits at (0.6, 1.1).
        level.chunkPrefabs.Add(Chunk("ChunkSticky", 1.6f, c =>
        {
            Sticky(c, -1.8f, 2.2f);
            Coin(c, 5, 0.6f, 1.1f);
            Water(c, -1.8f, 0.3f);
        }));
        // The cup is on the left, and a solid cloud at (1.6, 2.3) has a coin 0.6 above it.
        level.chunkPrefabs.Add(Chunk("ChunkCloud", -1.6f, c =>
        {
            Cloud(c, 1.6f, 2.3f);
            Coin(c, 1, 1.6f, 2.9f);
        }));

        var timeOfDay = Make<TimeOfDayManager>(game, "TimeOfDayManager");
        // Curve(0,0,1,1) is a straight ramp, so the state value passes through unchanged over 0 to
        // 1.
        timeOfDay.dayNightCurve = Curve(0, 0, 1, 1);
        var palettes = Make<ColorPaletteManager>(game, "ColorPaletteManager");
        palettes.dayNightCurve = Curve(0, 0, 1, 1);
        // Group order is the index order. Group 0 is the platform material, which Host.Show reads
        // back as the platform colour, and every Box shares it.
        palettes.materialGroups.Add(Group(platformMaterial));
        palettes.materialGroups.Add(Group(skyMaterial));
        palettes.materialGroups.Add(Group(propMaterial));
        // Classic and Sunset take part in the day-night cycle. Mono passes false for it.
        palettes.palettes.Add(Palette("Classic", "classic", true, new Color(0.35f, 0.75f, 0.35f), new Color(0.9f, 0.55f, 0.3f), new Color(0.15f, 0.2f, 0.45f)));
        palettes.palettes.Add(Palette("Sunset", "sunset", true, new Color(0.95f, 0.7f, 0.4f), new Color(0.85f, 0.35f, 0.4f), new Color(0.3f, 0.15f, 0.35f)));
        palettes.palettes.Add(Palette("Mono", "mono", false, new Color(0.8f, 0.8f, 0.8f), new Color(0.5f, 0.5f, 0.5f), new Color(0.2f, 0.2f, 0.2f)));
        // The Classic palette, the first in the list, is the default.
        palettes.defaultColors = palettes.palettes[0];

        var audio = Make<AudioManager>(game, "AudioManager");
        // Host.Show reads the clips played on this source to report what was heard.
        audio.effectsSource = Child(audio.transform, "Effects").AddComponent<AudioSource>();
        audio.musicSource = Child(audio.transform, "Music").AddComponent<AudioSource>();
        audio.musicSource.clip = new AudioClip { name = "music" };
        audio.lowPass = audio.musicSource.gameObject.AddComponent<AudioLowPassFilter>();
        // The sources, the music clip and the filter are set first. Fill skips references that are
        // already set, so it only supplies the rest.
        Fill(audio);

        // Menus.
        var canvas = new GameObject("Canvas", typeof(RectTransform)).transform;
        canvas.SetParent(game);
        var mainMenu = Make<MainMenu>(canvas, "MainMenu");
        mainMenu.backgroundObject = Make<Image>(canvas, "Background");
        // The background gets its own material so that its _Alpha cover value can be set and read
        // on its own.
        mainMenu.backgroundObject.material = new Material(sprites) { name = "Background" };
        // Covered at the start, as MainMenu leaves it on quit; the start fade opens it.
        mainMenu.backgroundObject.material.SetFloat("_Alpha", 1f);
        mainMenu.mainMenuAnimationTop = Make<AnimatedUITransform>(canvas, "MenuTop");
        mainMenu.mainMenuAnimationBottom = Make<AnimatedUITransform>(canvas, "MenuBottom");
        // The content selector makes Fill place DeathMenu's remaining objects under deathAnimation
        // rather than the menu itself. They are then inside what the death animation shows and
        // hides.
        mainMenu.deathMenu = Filled<DeathMenu>(canvas, "DeathMenu", m =>
        {
            m.backgroundTint = Make<AnimatedUITint>(m.transform, "BackgroundTint");
            m.deathAnimation = Make<AnimatedUIScale>(m.transform, "DeathAnimation");
            // The time left shows inside the timer icon, which is hidden while a gift is ready.
            m.freeTimerIcon = Child(m.deathAnimation.transform, "freeTimerIcon");
            m.freeTimerText = Make<Text>(m.freeTimerIcon.transform, "freeTimerText");
        }, m => m.deathAnimation.transform);
        mainMenu.retryMenu = Filled<RetryMenu>(canvas, "RetryMenu", m =>
        {
            m.backgroundTint = Make<AnimatedUITint>(m.transform, "BackgroundTint");
            m.retryAnimation = Make<AnimatedUIScale>(m.transform, "RetryAnimation");
        }, m => m.retryAnimation.transform);
        mainMenu.challengeMenu = Filled<ChallengeMenu>(canvas, "ChallengeMenu", m =>
        {
            m.backgroundTint = Make<AnimatedUITint>(m.transform, "BackgroundTint");
            m.challengeAnimation = Make<AnimatedUIScale>(m.transform, "ChallengeAnimation");
        }, m => m.challengeAnimation.transform);
        // The menus' background buttons wait for the menu to come in.
        mainMenu.retryMenu.backgroundButton.interactable = false;
        mainMenu.challengeMenu.backgroundButton.interactable = false;
        // No content selector is given, so Fill puts the menu's other references directly under
        // the menu object.
        mainMenu.ballSelectMenu = Filled<BallSelectMenu>(canvas, "BallSelectMenu", m =>
        {
            m.lockPrefab = Prefab(new GameObject("Lock", typeof(RectTransform), typeof(Image)));
            // Each ball card carries a CanvasGroup holding its title text. Fill supplies the
            // card's other parts, including buttonGroup, which Buttons names for PurchaseButton.
            m.ballUIObjectPrefab = Prefab(Filled<BallUIObject>(null, "BallUIObject", b =>
            {
                b.titleGroup = Make<CanvasGroup>(b.transform, "TitleGroup");
                b.titleText = Make<Text>(b.titleGroup.transform, "Title");
            }));
            // This is the same list object built for the balls above.
            m.ballPrefabList = balls;
        });
        mainMenu.paletteSelectMenu = Filled<PaletteSelectMenu>(canvas, "PaletteSelectMenu", m =>
        {
            m.colorTitlePrefab = Prefab(PaletteCard(sprites));
            m.colorTitleStuff = Make<AnimatedUIScale>(m.transform, "ColorTitleStuff");
            // Palette cards are parented under the ColorTitleStuff scale animation, so they appear
            // and disappear with it.
            m.colorTitleParrent = m.colorTitleStuff.transform;
        });
        // This runs after every menu field above is set, so Fill only creates what is left, such
        // as titleAnimation, which becomes an AnimatedUIScale.
        Fill(mainMenu);
        // titleAnimation exists only once Fill has run, so this loop must come after it. Marking
        // these three active makes the main menu start out shown.
        foreach (AnimatedUI shown in new[] { mainMenu.titleAnimation, mainMenu.mainMenuAnimationTop, mainMenu.mainMenuAnimationBottom })
        {
            shown.isActive = true;
        }
        // Each Label is a Text named after its localization key, with a LocalizedText holding that
        // key.
        Label(mainMenu.mainMenuAnimationBottom.transform, "tap_to_play");
        Label(mainMenu.deathMenu.deathAnimation.transform, "game_over");
        Label(mainMenu.retryMenu.retryAnimation.transform, "retry");
        Label(mainMenu.challengeMenu.challengeAnimation.transform, "challenge");
        Label(mainMenu.ballSelectMenu.topButtons.transform, "select_ball");
        Label(mainMenu.paletteSelectMenu.topButtons.transform, "select_palette");
        // This is kept only through its own object and the references Fill gives it.
        Filled<RewardMenu>(canvas, "RewardMenu");

        var challenges = Make<ChallengeManager>(game, "ChallengeManager");
        // The challenge text sits inside the challenge menu's scale animation, so it shows only
        // with that menu.
        challenges.challengeText = Make<Text>(mainMenu.challengeMenu.challengeAnimation.transform, "ChallengeText");

        var notifications = Make<NotificationManager>(canvas, "NotificationManager");
        NotificationPopup settings = Popup<NotificationPopupSettings>(notifications, "SettingsPopup");
        Label(settings.transform, "settings");
        var reward = Popup<NotificationPopupReward>(notifications, "RewardPopup");
        for (int i = 0; i < 3; i++)
        {
            // Three colour swatches are added under the reward popup's palette icon, one per Color
            // index 0 to 2.
            reward.paletteIcon.colorList.Add(Make<Image>(reward.paletteIcon.transform, "Color" + i));
        }
        // The list index selects a popup, so indices 3, 4 and 5 all lead to the same reward popup.
        notifications.popups.AddRange(new NotificationPopup[] { settings, Popup<NotificationPopupPurchase>(notifications, "PurchasePopup"), Popup<NotificationPopupError>(notifications, "ErrorPopup"), reward, reward, reward });
        // These three are built and hidden like the others but are not in the popups list.
        Popup<NotificationPopupRewardCoin>(notifications, "RewardCoinPopup");
        Popup<NotificationPopupRewardItem>(notifications, "RewardItemPopup");
        Popup<NotificationPopupRetry>(notifications, "RetryPopup");

        Filled<ScoreDisplay>(canvas, "ScoreDisplay", s =>
        {
            s.popupPrefab = popup;
            s.topLeftscoreAnimation = Make<AnimatedUIScale>(s.transform, "TopLeft");
            s.midleCenterscoreAnimation = Make<AnimatedUIScale>(s.transform, "MiddleCenter");
            s.displayTextCurrent1 = Make<Text>(s.topLeftscoreAnimation.transform, "Score");
            s.displayTextCurrent2 = Make<Text>(s.midleCenterscoreAnimation.transform, "Score");
            s.displayTextTop2 = Make<Text>(s.midleCenterscoreAnimation.transform, "TopScore");
        });
        Filled<CoinDisplay>(canvas, "CoinDisplay", c =>
        {
            c.coinTopLeftAnimation = Make<AnimatedUIScale>(c.transform, "TopLeft");
            c.coinMidleCenterAnimation = Make<AnimatedUIScale>(c.transform, "MiddleCenter");
            c.displayText01 = Make<Text>(c.coinTopLeftAnimation.transform, "Coins");
            c.displayText02 = Make<Text>(c.coinMidleCenterAnimation.transform, "Coins");
        });
        // The content selector puts the panel's remaining buttons and texts under PausePanel, so
        // the panel's CanvasGroup governs them.
        var pause = Filled<PauseButton>(canvas, "PauseButton", p =>
        {
            p.onColor = Color.white;
            p.offColor = new Color(0.5f, 0.5f, 0.5f);
            p.backgroundGroup = Make<CanvasGroup>(p.transform, "PausePanel");
            p.pauseButtonAnimation = Make<AnimatedUIScale>(p.transform, "PauseButtonAnimation");
            p.buttonAnimation = Make<AnimatedUIScale>(p.transform, "PanelButtons");
        }, p => p.backgroundGroup.transform);
        Label(pause.backgroundGroup.transform, "paused");
        var topBar = Filled<TopBarButtons>(canvas, "TopBarButtons");
        // pauseText was created by Fill inside Filled, so it can be written here.
        topBar.pauseText.text = "Pause";
        // Host.Press rejects a button whose object is inactive, so CloseTestIAP cannot be pressed
        // until iapObject is shown.
        topBar.iapObject.SetActive(false);
        Filled<FPSDisplay>(canvas, "FPSDisplay");
        Filled<ColorFlash>(canvas, "ColorFlash", f =>
        {
            f.color1 = Color.white;
            f.color2 = new Color(1f, 0.85f, 0.3f);
        });
        Fill(Make<Image>(canvas, "PlatformIcon").gameObject.AddComponent<PlatformIcon>());

        // Scene pieces outside the game flow.
        var spinner = new GameObject("Spinner", typeof(Animation));
        spinner.transform.SetParent(canvas);
        // The clip is one second long and loops. Its name "spin" is the one playOnStartStateName
        // asks for.
        spinner.GetComponent<Animation>().AddClip("spin", 1f, WrapMode.Loop);
        var independent = spinner.AddComponent<TimeScaleIndependentAnimation>();
        independent.playOnStart = true;
        independent.playOnStartStateName = "spin";
        // The wheel uses a 3D Rigidbody, unlike the 2D colliders used elsewhere.
        var wheel = new GameObject("Wheel", typeof(Rigidbody));
        wheel.transform.SetParent(game);
        var wheelController = wheel.AddComponent<ExampleWheelController>();
        wheelController.acceleration = 50f;
        wheelController.motionVectorRenderer = wheel.AddComponent<SpriteRenderer>();
        wheelController.motionVectorRenderer.sharedMaterial = new Material(sprites) { name = "MotionVectors" };
        Child(game, "EditorOnly").AddComponent<DestroyOnAwake>();
    }

    static Ball BallPrefab(string _name, string _storeID, string _key, GameObject _dirtImpact)
    {
        var go = new GameObject(_name);
        var ball = go.AddComponent<Ball>();
        // A radius of 0.2 is what lets the ball rest exactly at BallInHole, 0.2 above the cup
        // floor's top at 0.5.
        go.AddComponent<CircleCollider2D>().radius = 0.2f;
        ball.ballName = _name;
        ball.storeID = _storeID;
        ball.localizationKey = _key;
        ball.dirtImpact = _dirtImpact;
        ball.hitClip = new AudioClip { name = "hit" };
        // There are three faces and only the first starts active. Host.Show names the face by the
        // first active one, so exactly one should stay active.
        ball.ballImages = new SpriteRenderer[3];
        string[] faces = { "FaceNormal", "FaceHit", "FaceSwing" };
        for (int i = 0; i < faces.Length; i++)
        {
            ball.ballImages[i] = Child(go.transform, faces[i]).AddComponent<SpriteRenderer>();
            ball.ballImages[i].sprite = new Sprite { name = _name + " " + faces[i] };
            ball.ballImages[i].gameObject.SetActive(i == 0);
        }
        Child(go.transform, "Trail");
        ball.background = Child(go.transform, "Background");
        return Prefab(ball);
    }

    /// <summary>
    /// A level chunk 3.5 high between two walls: a cup (the hole) whose floor top is at 0.5, the goal
    /// covering the inside of the cup, and the chunk's own pieces.
    /// </summary>
    static LevelChunk Chunk(string _name, float _cupX, Action<Transform> _pieces)
    {
        // Walls at x ±3.35, 0.5 wide, span y 0 to 3.5 and leave an inside from -3.1 to 3.1. The
        // cup floor spans cupX ±0.7 and y 0 to 0.5. The cup sides span y 0.5 to 0.85, from cupX
        // ±0.55 to ±0.7.
        var chunk = new GameObject(_name).AddComponent<LevelChunk>();
        chunk.height = 3.5f;
        Transform t = chunk.transform;
        Box(t, "WallLeft", -3.35f, 1.75f, 0.5f, 3.5f);
        Box(t, "WallRight", 3.35f, 1.75f, 0.5f, 3.5f);
        Box(t, "CupFloor", _cupX, 0.25f, 1.4f, 0.5f);
        Box(t, "CupLeft", _cupX - 0.625f, 0.675f, 0.15f, 0.35f);
        Box(t, "CupRight", _cupX + 0.625f, 0.675f, 0.15f, 0.35f);

        GameObject hole = Child(t, "Goal", _cupX, 0.675f);
        var trigger = hole.AddComponent<BoxCollider2D>();
        // Width 1.1 fills exactly the gap between the cup sides (cupX ±0.55), and height 0.35
        // matches their height.
        trigger.size = new Vector2(1.1f, 0.35f);
        trigger.isTrigger = true;
        chunk.goal = hole.AddComponent<Goal>();
        chunk.goal.ballTarget = Child(hole.transform, "BallTarget", 0, 0.395f).transform;
        // Local y 0.025 from the goal's 0.675 gives 0.7, the floor top at 0.5 plus the ball radius
        // of 0.2.
        chunk.goal.ballInHolePosition = Child(hole.transform, "BallInHole", 0, 0.025f).transform;
        chunk.goal.flag = Child(hole.transform, "Flag", 0.4f, 0.2f).transform;
        chunk.goal.fireworks = Child(hole.transform, "Fireworks");
        chunk.goal.fireworks.AddComponent<ParticleSystem>();
        // Fireworks exist from the start but stay off until something switches them on.
        chunk.goal.fireworks.SetActive(false);
        // The chunk's own pieces are added last, under the chunk root, before it becomes a prefab.
        _pieces(t);
        return Prefab(chunk);
    }

    static GameObject Box(Transform _parent, string _name, float _x, float _y, float _width, float _height)
    {
        GameObject go = Child(_parent, _name, _x, _y);
        go.AddComponent<BoxCollider2D>().size = new Vector2(_width, _height);
        // Every box shares platformMaterial, so recolouring palette group 0 recolours all walls,
        // floors, pads and clouds at once.
        go.AddComponent<SpriteRenderer>().sharedMaterial = platformMaterial;
        return go;
    }

    static void Coin(Transform _chunk, int _value, float _x, float _y)
    {
        // The value is part of the name, as in Coin5, which tells the coins apart in the
        // hierarchy.
        GameObject go = Child(_chunk, "Coin" + _value, _x, _y);
        go.AddComponent<CircleCollider2D>().radius = 0.25f;
        // The coin is a trigger, so the ball passes through it rather than bouncing.
        go.GetComponent<CircleCollider2D>().isTrigger = true;
        var coin = go.AddComponent<Coin>();
        go.AddComponent<SpriteRenderer>();
        coin.coinValue = _value;
        coin.textColor = new Color(1f, 0.85f, 0.2f);
        coin.scaleCurve = Curve(0, 1, 1, 0);
        coin.rotationCurve = Curve(0, 0, 1, 1);
        coin.pickUpSprite = new Sprite { name = "CoinPickedUp" };
        coin.popupPrefab = popup;
    }

    static void BouncePad(Transform _chunk, float _x, float _y)
    {
        // A bounce pad is a solid 1 by 0.3 box in platform colour, with a Pad child for the moving
        // part.
        GameObject go = Box(_chunk, "BouncePad", _x, _y, 1f, 0.3f);
        var pad = go.AddComponent<BouncePad>();
        pad.pad = Child(go.transform, "Pad");
        pad.bounceCurve = Curve(0, 0, 0.5f, 1, 1, 0);
    }

    static void Sticky(Transform _chunk, float _x, float _y)
    {
        GameObject go = Child(_chunk, "Sticky", _x, _y);
        go.tag = "Sticky";
        var area = go.AddComponent<BoxCollider2D>();
        // The area is a 1 by 1 trigger tagged Sticky. The ball can enter it; nothing solid stops
        // it.
        area.size = new Vector2(1f, 1f);
        area.isTrigger = true;
        go.AddComponent<StickyStuff>();
    }

    static void Cloud(Transform _chunk, float _x, float _y)
    {
        // Unlike the sticky area, the cloud is a solid platform box carrying a CloudTrigger.
        Box(_chunk, "Cloud", _x, _y, 1.2f, 0.3f).AddComponent<CloudTrigger>();
    }

    static void Water(Transform _chunk, float _x, float _y)
    {
        GameObject go = Child(_chunk, "Water", _x, _y);
        // Water gets its own material on the platform shader, so it is not in any palette group
        // and keeps its own colour.
        go.AddComponent<SpriteRenderer>().sharedMaterial = new Material(platformMaterial.shader) { name = "Water" };
        go.AddComponent<Water>();
    }

    static void Prop(Transform _chunk, float _x, float _y)
    {
        var prop = Child(_chunk, "Flower", _x, _y).AddComponent<AnimatedProp>();
        prop.sprites = new[] { new Sprite { name = "Flower0" }, new Sprite { name = "Flower1" }, new Sprite { name = "Flower2" } };
    }

    /// <summary>
    /// Ten colours a list: the list's colour for group 0, then shades of it.
    /// </summary>
    static Palette Palette(string _name, string _id, bool _cycle, Color _day, Color _dusk, Color _night)
    {
        var p = new Palette
        {
            name = _name,
            localizationKey = "palette_" + _id,
            colorStoreID00 = _id + ".day",
            colorStoreID01 = _id + ".dusk",
            colorStoreID02 = _id + ".night",
            hasDayNightCycle = _cycle
        };
        // Shade runs from 1.0 at i=0 down to 0.46 at i=9. For example, Classic's day colour (0.35,
        // 0.75, 0.35) becomes about (0.16, 0.35, 0.16) at i=9.
        for (int i = 0; i < 10; i++)
        {
            float shade = 1f - i * 0.06f;
            p.colors00.Add(new Color(_day.r * shade, _day.g * shade, _day.b * shade));
            p.colors01.Add(new Color(_dusk.r * shade, _dusk.g * shade, _dusk.b * shade));
            p.colors02.Add(new Color(_night.r * shade, _night.g * shade, _night.b * shade));
        }
        return p;
    }

    static MaterialGroup Group(Material _material)
    {
        var group = new MaterialGroup();
        // Material and shader property are added together, giving each group one material whose
        // _Color is set.
        group.materials.Add(_material);
        group.shaderColors.Add("_Color");
        return group;
    }

    static ColorPaletteUIObject PaletteCard(Shader _shader)
    {
        var card = Make<ColorPaletteUIObject>(null, "PaletteCard");
        card.dayNightImage = Make<Image>(card.transform, "DayNightImage");
        card.dayNightImage.material = new Material(_shader) { name = "Gradient" };
        card.oneImageMat = Make<Image>(card.transform, "OneImage");
        // Both images share one material instance, so setting a property on it affects both.
        card.oneImageMat.material = card.dayNightImage.material;
        // Each option's button sits inside its option object, so an option the palette lacks cannot
        // be pressed.
        card.dayObject = Child(card.transform, "dayObject");
        card.dayImage = Make<Button>(card.dayObject.transform, "dayImage");
        card.duskObject = Child(card.transform, "duskObject");
        card.duskImage = Make<Button>(card.duskObject.transform, "duskImage");
        card.nightObject = Child(card.transform, "nightObject");
        card.nightImage = Make<Button>(card.nightObject.transform, "nightImage");
        card.dayNightCycleObject = Child(card.transform, "dayNightCycleObject");
        card.dayNightCycleImage = Make<Button>(card.dayNightCycleObject.transform, "dayNightCycleImage");
        card.oneObject = Child(card.transform, "oneObject");
        card.oneImage = Make<Button>(card.oneObject.transform, "oneImage");
        // Fill runs after the option buttons are set and creates only the rest, including the
        // select markers and unlock icons hidden just below.
        Fill(card);
        // Nothing is selected and no lock shows until the unlocks are refreshed.
        foreach (GameObject hidden in new[] { card.daySelectObject, card.duskSelectObject, card.nightSelectObject, card.dayNightCycleSelectObject, card.oneSelectObject,
            card.unlockIconDay00, card.unlockIconDay01, card.unlockIconDusk00, card.unlockIconDusk01, card.unlockIconNight00, card.unlockIconNight01, card.unlockIconOne })
        {
            // These objects exist only after Fill, so this loop must stay after it.
            hidden.SetActive(false);
        }
        return card;
    }

    static T Popup<T>(NotificationManager _manager, string _name) where T : NotificationPopup
    {
        T shown = Filled<T>(_manager.transform, _name);
        // Popups start hidden. Fill runs before this, so their contents are complete before they
        // are shown.
        shown.gameObject.SetActive(false);
        return shown;
    }

    /// <summary>
    /// Make, then the stated fields, then Fill for the rest.
    /// </summary>
    static T Filled<T>(Transform _parent, string _name, Action<T> _setup = null, Func<T, Transform> _content = null) where T : Component
    {
        T script = Make<T>(_parent, _name);
        // setup runs before Fill, so fields it assigns are skipped. _content is called after setup
        // and may read objects that setup created.
        _setup?.Invoke(script);
        Fill(script, _content?.Invoke(script));
        return script;
    }

    static void Label(Transform _parent, string _key)
    {
        Make<Text>(_parent, _key).gameObject.AddComponent<LocalizedText>().key = _key;
    }

    static AnimationCurve Curve(params float[] _timesAndValues)
    {
        // Values are read as time and value pairs. Integer division drops an odd trailing value,
        // and an empty call gives a curve with no keys.
        var keys = new Keyframe[_timesAndValues.Length / 2];
        for (int i = 0; i < keys.Length; i++)
        {
            keys[i] = new Keyframe(_timesAndValues[2 * i], _timesAndValues[2 * i + 1]);
        }
        return new AnimationCurve(keys);
    }

    static T Prefab<T>(T _root) where T : UnityEngine.Object
    {
        // The built object is handed to EngineHost, and what it returns is used in place of the
        // original.
        return EngineHost.MakePrefab(_root);
    }

    static GameObject Child(Transform _parent, string _name, float _x = 0, float _y = 0)
    {
        // Every child gets a RectTransform, world objects included. With a null parent the object
        // becomes a scene root.
        var go = new GameObject(_name, typeof(RectTransform));
        // Passing false keeps the local values, so the localPosition written next is relative to
        // the parent.
        go.transform.SetParent(_parent, false);
        go.transform.localPosition = new Vector3(_x, _y, 0);
        return go;
    }

    /// <summary>
    /// A new child holding a T; an AnimatedUITint brings the Image it fades, a Button its image.
    /// </summary>
    static T Make<T>(Transform _parent, string _name) where T : Component
    {
        return (T)Make(typeof(T), _parent, _name);
    }

    static Component Make(Type _type, Transform _parent, string _name)
    {
        GameObject go = Child(_parent, _name);
        // The Image is added before the Button so that the button's image can be looked up just
        // after.
        if (_type == typeof(AnimatedUITint) || _type == typeof(Button))
        {
            go.AddComponent<Image>();
        }
        Component c = go.AddComponent(_type);
        if (c is Button button)
        {
            button.image = go.GetComponent<Image>();
        }
        return c;
    }

    /// <summary>
    /// Gives every empty serialized reference of a script a new object under _under, or else under
    /// the script (an AnimatedUI field gets an AnimatedUIScale), and fills the game's own scripts made
    /// that way in turn.
    /// </summary>
    static void Fill(Component _script, Transform _under = null)
    {
        Transform parent = _under ?? _script.transform;
        // The walk climbs base classes and stops before MonoBehaviour, so _script must derive from
        // it. DeclaredOnly reads each class's own fields once.
        for (Type t = _script.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
        {
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                object value = f.GetValue(_script);
                // Non-public fields without SerializeField are skipped, as are set ones. A
                // destroyed Unity object compares equal to null, so it counts as empty and is
                // replaced.
                if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || (value != null && !(value is UnityEngine.Object o && o == null)))
                {
                    continue;
                }
                // An AnimatedUI field gets an AnimatedUIScale in its place. Other abstract
                // component types are left empty by the last branch.
                Type type = f.FieldType == typeof(AnimatedUI) ? typeof(AnimatedUIScale) : f.FieldType;
                if (type == typeof(AnimationCurve))
                {
                    f.SetValue(_script, Curve(0, 0, 1, 1));
                }
                else if (type == typeof(AudioClip) || type == typeof(Sprite))
                {
                    // A new AudioClip or Sprite is made and named after the field, so Host.Show
                    // and logs show which reference it fills.
                    var asset = (UnityEngine.Object)Activator.CreateInstance(type);
                    asset.name = f.Name;
                    f.SetValue(_script, asset);
                }
                else if (type == typeof(GameObject) || type == typeof(Transform))
                {
                    GameObject go = Child(parent, f.Name);
                    // Both cases make a GameObject. A Transform field gets that object's
                    // transform.
                    f.SetValue(_script, type == typeof(GameObject) ? (object)go : go.transform);
                }
                else if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
                {
                    Component c = Make(type, parent, f.Name);
                    f.SetValue(_script, c);
                    // Only the game's own scripts are filled in turn. Engine components such as
                    // Text or Image are left as Make created them.
                    if (type.Assembly == typeof(GameManager).Assembly)
                    {
                        Fill(c);
                    }
                }
            }
        }
    }

    static void Set(object _target, string _field, object _value)
    {
        // Only non-public instance fields are searched. A missing or public field yields null from
        // GetField and throws on SetValue.
        _target.GetType().GetField(_field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(_target, _value);
    }
}
