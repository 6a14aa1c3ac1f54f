/*
 * Builds the objects of each scene as it loads. Build has the signature of a scene-loaded handler,
 * picks a builder by scene name, and each builder creates GameObjects, adds components and fills
 * their fields through a small set of helpers. Make places every object at a world position,
 * Collider moves trigger objects onto the Ignore Raycast layer, and Btn hands each button to
 * Host.Wire with an "ObjectName Method" string. Level scenes run in a fixed order: terrain and
 * GameManager first, then GameUI, which creates GameCanvas, then normal or boss content, which
 * looks GameCanvas up by name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Makes each scene's objects when it loads, with the fields that Unity's Inspector would set.
/// Scene data (characters, prefabs, durations, speeds) is made up small.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Ground and Wall sit on layer 8. PlayerPrefab turns it into the player's mask 1 &lt;&lt; 8 =
    /// 256, so only objects on this layer match that mask.
    /// </summary>
    public const int GroundLayer = 8;
    /// <summary>
    /// This is Unity's built-in Ignore Raycast layer. Collider moves every object that gets a
    /// trigger collider onto it, replacing any layer set before that call.
    /// </summary>
    const int IgnoreRaycastLayer = 2;
    /// <summary>
    /// Each entry's index becomes the character's ID in Menu, and the same order builds
    /// GameManager.normalCharsList in Level, so Bob is 0, Max 1 and Zed 2 in both. Prices are
    /// listed as coins, then gems.
    /// </summary>
    public static readonly (string name, int coins, int gems)[] Characters = { ("Bob", 0, 0), ("Max", 25, 2), ("Zed", 60, 5) };

    /// <summary>
    /// Only a Single load clears the wires and makes a new camera. An Additive load builds into the
    /// scenes already open and keeps their camera.
    /// </summary>
    public static void Build(Scene scene, LoadSceneMode mode)
    {
        if (mode == LoadSceneMode.Single)
        {
            // This runs before any builder below, so every Host.Wire call made for this scene
            // comes after the clear.
            Host.ClearWires();
            GameObject camera = Make("Main Camera");
            // The MainCamera tag is what lets Camera.main find this camera in LevelSelect and
            // GameUI; without it, both would get null.
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();
            camera.AddComponent<Animator>();
        }
        // Names are compared exactly, so "Shop" would not match "shop". Any name not listed is
        // treated as a level: "Level_12" parses to 12, while a name shorter than "Level_" or one
        // with no number after it throws.
        if (scene.name == "Menu") Menu();
        else if (scene.name == "LevelSelect") LevelSelect();
        else if (scene.name == "shop") Shop();
        else if (scene.name == "Intro")
        {
            // Intro builds no objects of its own. It relies on SoundManager.Instance already being
            // available, switches the music and fades straight to Level_1.
            SoundManager.Instance.SwitchClip("game");
            Initiate.Fade("Level_1", Color.black, 1);
        }
        else Level(int.Parse(scene.name.Substring("Level_".Length)));
    }

    // --- helpers ---

    static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0, bool active = true)
    {
        // The object is parented first and then given a world position. A child therefore lands at
        // (x, y) in world space, not relative to its parent, and children made with the default 0,
        // 0 sit at the world origin.
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform);
        go.transform.position = new Vector3(x, y);
        // Deactivating the object here hides it and all of its children until something turns it
        // on.
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// build configures the object returned by Engine.Prefab, not the raw new GameObject, and that
    /// same object is returned. Everything added inside build therefore belongs to the prefab.
    /// </summary>
    static GameObject Prefab(string name, Action<GameObject> build)
    {
        GameObject p = Engine.Prefab(new GameObject(name));
        build(p);
        return p;
    }

    /// <summary>
    /// Only labels given a key get a LocalizedText. Menu relies on this when it reads that
    /// component back for lablesToRefresh.
    /// </summary>
    static Text Label(string name, GameObject parent, string text = "", string key = null)
    {
        Text t = Make(name, parent).AddComponent<Text>();
        t.text = text;
        if (key != null) t.gameObject.AddComponent<LocalizedText>().key = key;
        return t;
    }

    /// <summary>
    /// The string passed to Host.Wire joins the target's GameObject name and the method name. For
    /// example, a manager on an object named "MenuManager" with "OpenShop" gives "MenuManager
    /// OpenShop". also is passed through unchanged and may be null.
    /// </summary>
    static Button Btn(string name, GameObject parent, MonoBehaviour target, string method, Action also = null)
    {
        Button b = Make(name, parent).AddComponent<Button>();
        Host.Wire(b, target.gameObject.name + " " + method, also);
        return b;
    }

    /// <summary>
    /// size is set through the concrete type T, so only collider types that have a size fit here. A
    /// trigger collider also moves the whole object to layer 2, so any other layer must be set
    /// after this call, or the collider must not be a trigger.
    /// </summary>
    static T Collider<T>(GameObject go, float w = 1, float h = 1, bool trigger = false) where T : Collider2D, new()
    {
        T c = go.AddComponent<T>();
        c.size = new Vector2(w, h);
        c.isTrigger = trigger;
        if (trigger) go.layer = IgnoreRaycastLayer;
        return c;
    }

    /// <summary>
    /// The body type defaults to Kinematic, so callers that want a Dynamic body must ask for it
    /// explicitly.
    /// </summary>
    static Rigidbody2D Body(GameObject go, RigidbodyType2D type = RigidbodyType2D.Kinematic)
    {
        Rigidbody2D rb = go.AddComponent<Rigidbody2D>();
        rb.bodyType = type;
        return rb;
    }

    /// <summary>
    /// This makes a prefab whose only added component is ParticlesSelfDestroy, with its time set to
    /// seconds.
    /// </summary>
    static GameObject Effect(string name, float seconds)
    {
        return Prefab(name, p => p.AddComponent<ParticlesSelfDestroy>().time = seconds);
    }

    /// <summary>
    /// Only the clip's name is set.
    /// </summary>
    static AudioClip Clip(string name) { return new AudioClip { name = name }; }

    // --- Menu ---

    static void Menu()
    {
        GameObject managers = Make("LocalizationManager");
        managers.AddComponent<LocalizationManager>();
        GameObject sound = Make("SoundManager");
        SoundManager sm = sound.AddComponent<SoundManager>();
        sm.musicSource = sound.AddComponent<AudioSource>();
        sm.masterMixer = new AudioMixer { name = "MasterMixer" };
        sm.menuMusic = Clip("MenuMusic");
        sm.gameMusic = Clip("GameMusic");
        // The music source starts on the menu clip; Intro later calls SwitchClip with "game".
        sm.musicSource.clip = sm.menuMusic;
        AdsHandler ads = Make("AdsHandler").AddComponent<AdsHandler>();
        ads.bannerUnitId = "banner";
        ads.interstitialUnitId = "interstitial";
        ads.rewardedVideoUnitId = "rewarded";
        GameObject global = Make("GlobalManager");
        global.AddComponent<GlobalManager>();
        CharInfo info = global.AddComponent<CharInfo>();
        // ID is the loop index, so it matches the entry's position in both Characters and
        // charList. Each sprite is a bare Sprite named after its character.
        for (int i = 0; i < Characters.Length; i++)
            info.charList.Add(new Char { ID = i, name = Characters[i].name, image = new Sprite { name = Characters[i].name }, coinsPrice = Characters[i].coins, gemsPrice = Characters[i].gems });

        MenuManager mm = Make("MenuManager").AddComponent<MenuManager>();
        GameObject canvas = Make("MenuCanvas");
        canvas.AddComponent<Canvas>();
        mm.livesLabel = Label("LivesLabel", canvas);
        mm.coinsLabel = Label("CoinsLabel", canvas);
        mm.gemsLabel = Label("GemsLabel", canvas);
        mm.timeRemainingLabel = Label("TimeRemainingLabel", canvas);
        mm.timeRemainingLabel.gameObject.SetActive(false);
        // The Play and Shop labels are children of their buttons and start with empty text; each
        // one carries a localization key.
        Text play = Label("PlayLabel", Btn("PlayButton", canvas, mm, "GoToLevelSelect").gameObject, "", "play_label");
        Text shop = Label("ShopLabel", Btn("ShopButton", canvas, mm, "OpenShop").gameObject, "", "shop_label");
        Btn("InfoButton", canvas, mm, "OpenInfo");
        Btn("SettingsButton", canvas, mm, "OpenSettings");
        // Each language button is wired twice: once through Btn to SelectLanguage, and once more
        // to SwitchLanguage on the same object name.
        Host.Wire(Btn("EnglishButton", canvas, mm, "SelectLanguage"), "MenuManager SwitchLanguage");
        Host.Wire(Btn("RussianButton", canvas, mm, "SelectLanguage"), "MenuManager SwitchLanguage");
        // Blackout and both panels start inactive, and their children, such as the info and
        // settings titles, are inactive with them.
        mm.blackout = Make("Blackout", canvas, active: false);
        mm.InfoPanel = Make("InfoPanel", canvas, active: false);
        Text infoTitle = Label("InfoTitle", mm.InfoPanel, "", "info_label");
        Btn("LinkButton", mm.InfoPanel, mm, "GoToURL");
        Btn("CloseInfoButton", mm.InfoPanel, mm, "CloseInfo");
        mm.settingsPanel = Make("SettingsPanel", canvas, active: false);
        Text settingsTitle = Label("SettingsTitle", mm.settingsPanel, "", "settings_label");
        mm.masterSlider = Make("MasterSlider", mm.settingsPanel).AddComponent<Slider>();
        mm.musicSlider = Make("MusicSlider", mm.settingsPanel).AddComponent<Slider>();
        // Slider changes reach the manager's volume methods through UnityEvent listeners, not
        // through Host.Wire.
        mm.masterSlider.onValueChanged.AddListener(mm.SetMasterVol);
        mm.musicSlider.onValueChanged.AddListener(mm.SetMusicVol);
        Btn("CloseSettingsButton", mm.settingsPanel, mm, "CloseSettings");
        // The four localized labels are collected through their LocalizedText components. Each one
        // was given a key, so none of these GetComponent calls returns null; a label added here
        // without a key would put a null into the list.
        mm.lablesToRefresh = new[] { play, shop, infoTitle, settingsTitle }.Select(t => t.GetComponent<LocalizedText>()).ToList();
    }

    // --- Level select ---

    static void LevelSelect()
    {
        LevelSelectManager lsm = Make("LevelSelectManager").AddComponent<LevelSelectManager>();
        // Camera.main needs the tagged camera made by a Single load of this scene.
        lsm.mainCamera = Camera.main;
        // The stored town positions step left by 10: 0, -10 and -20.
        lsm.firstTownPostion = new Vector2(0, 0);
        lsm.secondTownPostion = new Vector2(-10, 0);
        lsm.thirdTownPostion = new Vector2(-20, 0);
        lsm.townsList = new List<GameObject>();

        GameObject towns = Make("TownSelectCanvas");
        lsm.townSelectCanvas = towns.AddComponent<Canvas>();
        lsm.townSelectObject = Make("TownSelectObject", towns);
        // Three towns are placed at x = 0, 10 and 20 (10 * (t - 1)), with townNumber 1 to 3. Each
        // gets a 4 by 4 collider that is not a trigger, so the towns stay off the Ignore Raycast
        // layer.
        for (int t = 1; t <= 3; t++)
        {
            GameObject town = Make("Town" + t, lsm.townSelectObject, 10 * (t - 1));
            town.AddComponent<Town>().townNumber = t;
            Collider<BoxCollider2D>(town, 4, 4);
            lsm.townsList.Add(town);
        }
        lsm.amountOfStarsLabel = Label("AmountOfStarsLabel", towns);
        lsm.livesLabel = Label("LivesLabel", towns);
        lsm.timeRemainingLabel = Label("TimeRemainingLabel", towns);
        lsm.timeRemainingLabel.gameObject.SetActive(false);
        lsm.AdPanel = Make("AdPanel", towns, active: false);
        Btn("GetMoreLivesButton", lsm.AdPanel, lsm, "GetMoreLives");
        lsm.comingSoonPanel = Make("ComingSoonPanel", towns, active: false);
        Btn("ShopButton", towns, lsm, "OpenShop");
        Btn("BackButton", towns, lsm, "GoBackToMenu");

        GameObject levels = Make("LevelSelectCanvas");
        lsm.levelSelectCanvas = levels.AddComponent<Canvas>();
        // The level canvas starts inactive, so every city and level button under it stays hidden
        // until the canvas is activated.
        levels.SetActive(false);
        lsm.levelsList = new List<LevelButton>();
        for (int t = 1; t <= 3; t++)
        {
            GameObject city = Make("City" + t, levels, active: false);
            // cities is added to without being assigned here, so the component must already hold a
            // list. It gets one city per town, in order.
            lsm.cities.Add(city);
            // Town t owns levels 10t - 9 to 10t: town 1 gets 1 to 10, town 2 gets 11 to 20 and
            // town 3 gets 21 to 30. levelsList ends up holding all 30 buttons in order, so level n
            // sits at index n - 1.
            for (int n = 10 * t - 9; n <= 10 * t; n++)
            {
                GameObject b = Make("LevelButton" + n, city);
                b.AddComponent<Button>();
                LevelButton lb = b.AddComponent<LevelButton>();
                lb.level = n;
                // Each button gets three stars, all hidden. Like the button's other children, they
                // sit at the world origin because Make is given no position.
                lb.stars = new List<GameObject> { Make("Star1", b, active: false), Make("Star2", b, active: false), Make("Star3", b, active: false) };
                Label("Number", b, n.ToString());
                Make("Frame", b);
                Make("Shadow", b);
                Make("Glow", b);
                Make("Lock", b, active: false);
                lsm.levelsList.Add(lb);
            }
        }
        lsm.nextTownBtn = Btn("NextTownButton", levels, lsm, "NextTown");
        lsm.previousTownBtn = Btn("PreviousTownButton", levels, lsm, "PreviousTown");
        Btn("TownListButton", levels, lsm, "GoBackToTownList");
        lsm.levelPanel = Make("LevelPanel", levels, active: false);
        lsm.levelNameLabel = Label("LevelNameLabel", lsm.levelPanel, "", "level_1");
        lsm.firstStar = Make("FirstStar", lsm.levelPanel, active: false);
        lsm.secondStar = Make("SecondStar", lsm.levelPanel, active: false);
        lsm.thirdStar = Make("ThirdStar", lsm.levelPanel, active: false);
        // The highscore panel and its record label live inside the level panel and start hidden.
        lsm.highscorePanel = Make("HighscorePanel", lsm.levelPanel, active: false);
        lsm.recordLabel = Label("RecordLabel", lsm.highscorePanel);
        lsm.nextLevelBtn = Btn("NextLevelBtn", lsm.levelPanel, lsm, "NextLevel");
        lsm.previousLevelBtn = Btn("PreviousLevelBtn", lsm.levelPanel, lsm, "PreviousLevel");
        lsm.playButton = Btn("PlayButton", lsm.levelPanel, lsm, "Play");
        Btn("CloseLevelPanelButton", lsm.levelPanel, lsm, "GoBackToLevelSelect");
    }

    // --- Shop ---

    static void Shop()
    {
        GameObject canvas = Make("ShopCanvas");
        // The ShopCanvas tag lets other code find this canvas by tag.
        canvas.tag = "ShopCanvas";
        canvas.AddComponent<Canvas>();
        ShopCanvas shop = canvas.AddComponent<ShopCanvas>();
        shop.coinsLabel = Label("ShopCoinsLabel", canvas);
        shop.gemsLabel = Label("ShopGemsLabel", canvas);
        shop.buyItemPanel = Make("BuyItemPanel", canvas, active: false);
        shop.charName = Label("CharName", shop.buyItemPanel);
        shop.coinsBtn = Btn("CoinsBuyButton", shop.buyItemPanel, shop, "BuyForCoinsClicked");
        shop.coinsPriceLabel = Label("CoinsPriceLabel", shop.coinsBtn.gameObject);
        shop.gemsBtn = Btn("GemsBuyButton", shop.buyItemPanel, shop, "BuyForGemsClicked");
        shop.gemsPriceLabel = Label("GemsPriceLabel", shop.gemsBtn.gameObject);
        // The content is nested ShopScroll, then ShopViewport, then ShopContent, with the scroll
        // inactive. Shop tiles parented here stay hidden until ShopScroll is activated, while
        // ownedContent is active from the start.
        shop.shopContent = Make("ShopContent", Make("ShopViewport", Make("ShopScroll", canvas, active: false))).transform;
        shop.ownedContent = Make("OwnedContent", canvas).transform;
        Btn("CloseShopButton", canvas, shop, "CloseShop");
        // The Button sits on the same object as the tile component. BuyLabel has no field
        // reference and keeps empty text.
        shop.shopObjectPrefab = Prefab("CharShopObject", p =>
        {
            p.AddComponent<Image>();
            CharShopObject tile = p.AddComponent<CharShopObject>();
            tile.btn = p.AddComponent<Button>();
            Label("BuyLabel", p);
            tile.nameLabel = Label("NameLabel", p);
            tile.image = Make("CharImage", p).AddComponent<Image>();
            tile.coinsLabel = Label("CoinsLabel", p);
            tile.gemsLabel = Label("GemsLabel", p);
        });
        shop.ownedObjectPrefab = Prefab("CharOwnedObject", p =>
        {
            p.AddComponent<Image>();
            CharOwnedObject tile = p.AddComponent<CharOwnedObject>();
            tile.btn = p.AddComponent<Button>();
            Label("SelectLabel", p);
            tile.nameLabel = Label("NameLabel", p);
            tile.image = Make("CharImage", p).AddComponent<Image>();
        });
        // This tile holds only a label with fixed, unlocalized text.
        shop.comingSoonPrefab = Prefab("ComingSoon", p => Label("ComingSoonLabel", p, "Coming soon"));
    }

    // --- Levels ---

    static void Level(int number)
    {
        // Ground is 400 wide and centred at x = 150, so it spans x = -50 to 350 with its top at y
        // = 0.5. The wall at x = -6 covers y = 0 to 10. Layers are set before Collider, and they
        // survive only because these colliders are not triggers.
        GameObject ground = Make("Ground", null, 150, 0);
        ground.layer = GroundLayer;
        Collider<BoxCollider2D>(ground, 400, 1);
        GameObject wall = Make("Wall", null, -6, 5);
        wall.layer = GroundLayer;
        Collider<BoxCollider2D>(wall, 1, 10);
        // The spawn point is at y = 2.3, above the ground's top at 0.5.
        GameObject spawn = Make("SpawnPoint", null, 0, 2.3f);

        GameManager gm = Make("GameManager").AddComponent<GameManager>();
        // Every tenth level is a boss level: 10, 20 and 30 give boss, while 15 gives normal.
        gm.levelType = number % 10 == 0 ? GameManager.LevelType.boss : GameManager.LevelType.normal;
        gm.playerSpawnPoint = spawn.transform;
        // Both spawn fields start on the same transform.
        gm.currentSpawnPoint = spawn.transform;
        // One bullet prefab and one landing prefab are shared by every character prefab built
        // below.
        GameObject bullet = Prefab("PlayerBullet", p =>
        {
            p.tag = "PlayerMissile";
            // A Dynamic body with gravity scale 0, so the bullet does not fall.
            Body(p, RigidbodyType2D.Dynamic).gravityScale = 0;
            p.AddComponent<SpriteRenderer>();
            Collider<BoxCollider2D>(p, 0.3f, 0.3f);
            p.AddComponent<PlayerBullet>().speed = 20;
        });
        GameObject landing = Prefab("LandAndJumpParticles", p => p.AddComponent<LandAndJumpParticles>());
        // One player prefab is built per entry in Characters, in the same order, so the list index
        // equals the character ID.
        gm.normalCharsList = Characters.Select(c => PlayerPrefab(c.name, bullet, landing)).ToList();
        // GameUI must run before the level branch, because NormalLevel and BossLevel find
        // GameCanvas by name and Find returns null if it does not exist yet.
        GameUI(gm);

        // Integer division picks the boss town: 10 gives 1, 20 gives 2 and 30 gives 3. BossLevel
        // indexes a three-name array with town - 1, so level 40 or higher would throw.
        if (gm.levelType == GameManager.LevelType.boss) BossLevel(gm, number / 10);
        else NormalLevel();
    }

    static GameObject PlayerPrefab(string name, GameObject bullet, GameObject landing)
    {
        return Prefab(name, p =>
        {
            p.tag = "Player";
            p.AddComponent<SpriteRenderer>();
            Body(p, RigidbodyType2D.Dynamic).gravityScale = 2;
            p.AddComponent<Animator>();
            // below the pivot, so that the foot probes reach into the ground and the side ones clear it
            Collider<CapsuleCollider2D>(p, 1, 2).offset = new Vector2(0, -0.5f);
            Player player = p.AddComponent<Player>();
            player.audioSource = p.AddComponent<AudioSource>();
            // The mask 1 << 8 = 256 selects only GroundLayer, where Ground and Wall sit. Trigger
            // objects on layer 2 do not match it.
            player.layerMask = 1 << GroundLayer;
            player.bulletPrefab = bullet;
            player.laningParticlesPrefab = landing;
            player.boomClip = Clip("Boom");
            player.coinClip = Clip("Coin");
            player.shotClip = Clip("Shot");
            player.jumpClip = Clip("Jump");
        });
    }

    static void GameUI(GameManager gm)
    {
        // This needs the MainCamera-tagged object created in Build.
        GameObject camera = Camera.main.gameObject;
        gm.audioSource = gm.gameObject.AddComponent<AudioSource>();
        gm.buttonClickedClip = Clip("Button");
        gm.dinamyteClip = Clip("Dinamyte");
        gm.popClip = Clip("Pop");
        gm.GOboomClip = Clip("GOBoom");
        gm.GOtrumpetClip = Clip("GOTrumpet");
        gm.headPopClip = Clip("HeadPop");
        gm.winClip = Clip("Win");
        gm.boomClip = Clip("Boom");
        // Each effect lasts 1 second, except GameWonPS at 2.
        gm.boomPSPrefab = Effect("BoomPS", 1);
        gm.screenBoomPrefab = Effect("ScreenBoom", 1);
        gm.gameWonPSPrefab = Effect("GameWonPS", 2);
        gm.UIBoomPrefab = Effect("UIBoom", 1);
        // The three boom points are children of the camera but placed at world (1, 1), (2, 1) and
        // (3, 1), since Make sets world position.
        for (int i = 1; i <= 3; i++) gm.boomPSPoints.Add(Make("BoomPoint" + i, camera, i, 1).transform);

        GameObject ui = Make("GameCanvas");
        ui.AddComponent<Canvas>();
        gm.coinsLabel = Label("CoinsLabel", ui, "0");
        gm.controlCanvas = Make("ControlCanvas", ui);
        gm.gameDinamytePanel = Make("GameDinamytePanel", ui, active: false);
        gm.gameDinamyte1 = Make("GameDinamyte1", gm.gameDinamytePanel).AddComponent<Image>();
        gm.gameDinamyte2 = Make("GameDinamyte2", gm.gameDinamytePanel).AddComponent<Image>();
        gm.gameDinamyte3 = Make("GameDinamyte3", gm.gameDinamytePanel).AddComponent<Image>();
        // All three dynamite icons start dimmed to a grey of 0.3.
        foreach (Image icon in new[] { gm.gameDinamyte1, gm.gameDinamyte2, gm.gameDinamyte3 }) icon.color = new Color(0.3f, 0.3f, 0.3f);
        // The out arguments fill the GameManager label fields directly from inside NoticePanel.
        gm.diamondsPanel = NoticePanel("DiamondsPanel", ui, out gm.diamondsLabel);
        gm.livesPanel = NoticePanel("LivesPanel", ui, out gm.livesLabel);
        gm.blackout = Make("Blackout", ui, active: false);
        gm.screenFrac = Make("ScreenFrac", ui, active: false);
        gm.gameWinText = Make("GameWinText", ui, active: false);
        gm.gameWinText.AddComponent<Text>();
        gm.gameWinText.AddComponent<LocalizedText>().key = "citySaved_label";

        gm.pausePanel = Make("PausePanel", ui, active: false);
        // The extra action shows the pause panel here, and the resume button's extra action hides
        // it. Both are given alongside the wired GameManager methods.
        gm.pauseButton = Btn("PauseButton", ui, gm, "PauseWithFreeze", () => gm.pausePanel.SetActive(true)).gameObject;
        Btn("ResumeButton", gm.pausePanel, gm, "UnPauseWithFreeze", () => gm.pausePanel.SetActive(false));
        // Restart and level select on the pause panel pass gm.ResetTimeScale as the extra action.
        // The matching game-over and win buttons pass none.
        Btn("PauseRestartButton", gm.pausePanel, gm, "RestartLvel", gm.ResetTimeScale);
        Btn("PauseLevelSelectButton", gm.pausePanel, gm, "GoToLevelSelect", gm.ResetTimeScale);
        gm.masterSlider = Make("MasterSlider", gm.pausePanel).AddComponent<Slider>();
        gm.musicSlider = Make("MusicSlider", gm.pausePanel).AddComponent<Slider>();
        gm.masterSlider.onValueChanged.AddListener(gm.SetMasterVol);
        gm.musicSlider.onValueChanged.AddListener(gm.SetMusicVol);

        gm.ressurectForAdPanel = Make("RessurectForAdPanel", ui, active: false);
        gm.resAvailableLabel = Label("ResAvailableLabel", gm.ressurectForAdPanel, "", "0_label");
        // The resurrection panel holds the resurrect and decline buttons. GetMoreResPanel is
        // nested inside it and also starts hidden.
        gm.ressurectButton = Btn("RessurectButton", gm.ressurectForAdPanel, gm, "RessurectViaGamesButtonClicked");
        gm.getMoreResPanel = Make("GetMoreResPanel", gm.ressurectForAdPanel, active: false);
        Btn("GetMoreResButton", gm.getMoreResPanel, gm, "GetMoreRes");
        Btn("DeclineButton", gm.ressurectForAdPanel, gm, "GameOverAfterRessurectionDeclined");

        gm.gameOverPanel = Make("GameOverPanel", ui, active: false);
        gm.gameOverPanel.AddComponent<Animator>();
        gm.GOLivesLabel = Label("GOLivesLabel", gm.gameOverPanel);
        gm.GORestartButton = Btn("GORestartButton", gm.gameOverPanel, gm, "RestartLvel");
        Btn("GOLevelSelectButton", gm.gameOverPanel, gm, "GoToLevelSelect");
        gm.GOGetMoreResPanel = Make("GOGetMoreResPanel", gm.gameOverPanel, active: false);
        Btn("GOGetMoreResButton", gm.GOGetMoreResPanel, gm, "GOGetMoreRes");

        gm.gameWonPanel = Make("GameWonPanel", ui, active: false);
        gm.highScoreLabel = Label("HighScoreLabel", gm.gameWonPanel, "0");
        gm.coinsGWLabel = Label("CoinsGWLabel", gm.gameWonPanel, "0");
        gm.boxesPoppedGWLabel = Label("BoxesPoppedGWLabel", gm.gameWonPanel, "0");
        gm.enemiesSlainedGWLabel = Label("EnemiesSlainedGWLabel", gm.gameWonPanel, "0");
        gm.nextLevelButton = Btn("NextLevelButton", gm.gameWonPanel, gm, "LoadNextLevel");
        // The next-level button starts non-interactable.
        gm.nextLevelButton.interactable = false;
        Btn("GWRestartButton", gm.gameWonPanel, gm, "RestartLvel");
        Btn("GWLevelSelectButton", gm.gameWonPanel, gm, "GoToLevelSelect");
        // The double-coins panel is active, but it shows only when its parent win panel does.
        gm.doubleCoinsPanel = Make("DoubleCoinsPanel", gm.gameWonPanel);
        Btn("DoubleCoinsButton", gm.doubleCoinsPanel, gm, "DoubleCoins");
        // Three won-dynamite objects and three won-star objects are added in order, so index 0 is
        // the first of each.
        for (int i = 1; i <= 3; i++)
        {
            GameObject dinamyte = Make("WonDinamyte" + i, gm.gameWonPanel, active: false);
            dinamyte.AddComponent<Animator>();
            gm.dinamyteList.Add(dinamyte);
            gm.starsList.Add(Make("WonStar" + i, gm.gameWonPanel, active: false));
        }
    }

    /// <summary>
    /// The label's name comes from replacing "Panel" with "Label", so "DiamondsPanel" gives
    /// "DiamondsLabel". The panel starts hidden, with a GemsPanel fade time of 2.
    /// </summary>
    static GameObject NoticePanel(string name, GameObject ui, out Text label)
    {
        GameObject panel = Make(name, ui, active: false);
        panel.AddComponent<Image>();
        panel.AddComponent<GemsPanel>().fadeTime = 2;
        label = Label(name.Replace("Panel", "Label"), panel);
        return panel;
    }

    static void NormalLevel()
    {
        // These effect prefabs are shared: the coin effect serves both the box coin and the loose
        // coin, and the box effect serves both kinds of box.
        GameObject coinPS = Effect("CoinPS", 1);
        GameObject boxPS = Effect("BoxPS", 1);
        // Coins and diamonds thrown from boxes are dynamic triggers with an OuttaBoxObject power
        // of 300.
        GameObject boxCoin = Prefab("BoxCoin", p =>
        {
            Body(p, RigidbodyType2D.Dynamic);
            Collider<BoxCollider2D>(p, 0.5f, 0.5f, true);
            p.AddComponent<Coin>().coinPSPrefab = coinPS;
            p.AddComponent<OuttaBoxObject>().power = 300;
        });
        GameObject boxDiamond = Prefab("BoxDiamond", p =>
        {
            Body(p, RigidbodyType2D.Dynamic);
            Collider<BoxCollider2D>(p, 0.5f, 0.5f, true);
            p.AddComponent<Diamond>();
            p.AddComponent<OuttaBoxObject>().power = 300;
        });

        // Pickups stand along the level at y = 2: the coin at x = 5, the diamond at 6 and the
        // dynamite at 7, 8 and 9.
        Pickup("Coin", 5).AddComponent<Coin>().coinPSPrefab = coinPS;
        Pickup("Diamond", 6).AddComponent<Diamond>();
        for (int i = 1; i <= 3; i++) Pickup("Dinamyte" + i, 6 + i).AddComponent<Dinamyte>();

        GameObject liveBox = Solid("LiveBox", 11, 4);
        liveBox.AddComponent<LiveBox>();
        // Each poppable block gets a thin 1 by 0.2 pop collider just below it. The 1 by 1 box at y
        // = 4 has its bottom at 3.5, and a pop collider centred at 3.4 spans 3.3 to 3.5. These pop
        // colliders are not triggers.
        Collider<BoxCollider2D>(Make("LivePopCollider", liveBox, 11, 3.4f), 1, 0.2f).gameObject.AddComponent<LivePopCollider>();

        GameObject box = Solid("Box", 13, 4);
        Box b = box.AddComponent<Box>();
        b.coinPrefab = boxCoin;
        b.destroyPS = boxPS;
        Collider<BoxCollider2D>(Make("PopCollider", box, 13, 3.4f), 1, 0.2f).gameObject.AddComponent<PopCollider>();

        GameObject special = Solid("SpecialBox", 15, 4);
        SpecialBox sb = special.AddComponent<SpecialBox>();
        sb.coinPrefab = boxCoin;
        sb.diamondPrefab = boxDiamond;
        sb.destroyPS = boxPS;
        Collider<BoxCollider2D>(Make("PopColliderSpecial", special, 15, 3.4f), 1, 0.2f).gameObject.AddComponent<PopColliderSpecial>();

        GameObject block = Solid("BreakableBlock", 17, 4);
        block.AddComponent<BreakableBlock>().fracturedBlockPrefab = Effect("BlockPieces", 2);
        Collider<BoxCollider2D>(Make("PopColliderFracBlock", block, 17, 3.4f), 1, 0.2f).gameObject.AddComponent<PopColliderFracBlock>();

        // TNT and nitro stand at y = 1, just above the ground's top.
        Explosive(Solid("TNT", 20, 1), TNTBox.Type.tnt);
        Explosive(Solid("Nitro", 24, 1), TNTBox.Type.nitro);

        Pickup("Hazard", 28).AddComponent<Hazard>();
        GameObject fire = Pickup("FireParticles", 30);
        fire.AddComponent<ParticleSystem>();
        fire.AddComponent<FireParticles>();
        GameObject axe = Pickup("SwingingHazard", 33);
        // The hinge of the swinging hazard is limited to -90 to 90.
        axe.AddComponent<HingeJoint2D>().limits = new JointAngleLimits2D { min = -90, max = 90 };
        axe.AddComponent<Hazard>();
        SwingingHazard swing = axe.AddComponent<SwingingHazard>();
        swing.speed = 100;
        swing.force = 110;

        GameObject torch = Prefab("Torch", p =>
        {
            Body(p, RigidbodyType2D.Dynamic);
            Collider<BoxCollider2D>(p, 0.3f, 1, true);
            Torch t = p.AddComponent<Torch>();
            t.power = 500;
            t.rotationSpeed = 10;
        });
        GameObject jugler = Solid("EnemyJugler", 38, 2);
        jugler.tag = "Jugler";
        jugler.AddComponent<Animator>();
        jugler.AddComponent<EnemyJugler>().torchPrefab = torch;

        // The zone is a 10 by 10 trigger centred at (45, 6) and tagged AirBombZone, and the
        // trigger puts it on layer 2.
        GameObject zone = Make("AirBombZone", null, 45, 6);
        zone.tag = "AirBombZone";
        Collider<BoxCollider2D>(zone, 10, 10, true);
        GameObject bomb = Prefab("PlaneBullet", p =>
        {
            Body(p, RigidbodyType2D.Dynamic);
            Collider<BoxCollider2D>(p, 0.3f, 0.3f);
            p.AddComponent<PlaneBullet>();
        });
        GameObject plane = Make("EnemyPlane", null, 40, 12);
        // The plane keeps the default kinematic body.
        Body(plane);
        plane.AddComponent<EnemyPlane>().planeBulletPrefab = bomb;

        // The walkers sit at y = 1.5. The first goes from x = 50 toward 55, and the left-moving
        // one goes from 60 toward 56.
        MovingEnemy me = Walker(Make("MovingEnemy", null, 50, 1.5f)).AddComponent<MovingEnemy>();
        me.targetPosition = new Vector2(55, 1.5f);
        me.speed = 2;
        me.power = 300;
        MovingEnemyLeft mel = Walker(Make("MovingEnemyLeft", null, 60, 1.5f)).AddComponent<MovingEnemyLeft>();
        mel.targetPosition = new Vector2(56, 1.5f);
        mel.speed = 2;
        mel.power = 300;
        Shooter("ShootingEnemy", 65);

        // Each moving platform travels 3 or 4 units from its start: up from y = 3 to 6, down from
        // 6 to 3, left from x = 82 to 78 and right from 86 to 90.
        UpMovingPlatform up = Platform("UpMovingPlatform", 70, 3).AddComponent<UpMovingPlatform>();
        up.targetPosition = new Vector2(70, 6);
        up.speed = 2;
        DownMovingPlatform down = Platform("DownMovingPlatform", 74, 6).AddComponent<DownMovingPlatform>();
        down.targetPosition = new Vector2(74, 3);
        down.speed = 2;
        LeftMovingPlatform left = Platform("LeftMovingPlatform", 82, 4).AddComponent<LeftMovingPlatform>();
        left.targetPosition = new Vector2(78, 4);
        left.speed = 2;
        RightMovingPlatform right = Platform("RightMovingPlatform", 86, 4).AddComponent<RightMovingPlatform>();
        right.targetPosition = new Vector2(90, 4);
        right.speed = 2;
        GameObject thin = Platform("ThinPlatform", 94, 4);
        thin.AddComponent<Animator>();
        thin.AddComponent<ThinPlatform>();
        Platform("UnstablePlatform", 98, 3).AddComponent<UnstablePlatform>();

        // The tip panel is parented under GameCanvas, found by name, and starts hidden. Its single
        // TipText LocalizedText is handed to every tip.
        GameObject tipPanel = Make("TipPanel", GameObject.Find("GameCanvas"), active: false);
        tipPanel.AddComponent<UISelfDeactivate>();
        LocalizedText tipLabel = Label("TipText", tipPanel, "", "box_tutorial").GetComponent<LocalizedText>();
        // Fourteen tips stand at x = 102, 104, up to 128. i is cast straight to Tutorial.Type, so
        // tip i gets the enum value numbered i, and its knowledgeAmount is also i.
        for (int i = 0; i < 14; i++)
        {
            Tutorial tip = Pickup("Tip" + i, 102 + 2 * i).AddComponent<Tutorial>();
            tip.knowledgeAmount = i;
            tip.tutorialType = (Tutorial.Type)i;
            tip.tipLabel = tipLabel;
        }

        // The checkpoint at x = 140 and the goal at x = 200 both lie within the ground span.
        Pickup("CheckPoint", 140).AddComponent<CheckPoint>();
        Pickup("WinGoal", 200).AddComponent<WinGoal>();
    }

    /// <summary>
    /// Every pickup sits at y = 2 with a 1 by 1 trigger, which also puts it on layer 2.
    /// </summary>
    static GameObject Pickup(string name, float x)
    {
        GameObject go = Make(name, null, x, 2);
        Collider<BoxCollider2D>(go, 1, 1, true);
        return go;
    }

    /// <summary>
    /// A solid gets a 1 by 1 collider that is not a trigger, and no body.
    /// </summary>
    static GameObject Solid(string name, float x, float y)
    {
        GameObject go = Make(name, null, x, y);
        Collider<BoxCollider2D>(go);
        return go;
    }

    /// <summary>
    /// A platform gets a 3 by 0.5 collider that is not a trigger and a kinematic body.
    /// </summary>
    static GameObject Platform(string name, float x, float y)
    {
        GameObject go = Make(name, null, x, y);
        Collider<BoxCollider2D>(go, 3, 0.5f);
        Body(go);
        return go;
    }

    /// <summary>
    /// Each call makes its own TNTBoom and NitroBoom prefabs, whatever the type. The hitbox child
    /// is placed at the parent's world position with a 4 by 4 trigger, so it is centred on the box
    /// and reaches 2 units out on every side.
    /// </summary>
    static void Explosive(GameObject go, TNTBox.Type type)
    {
        go.AddComponent<Animator>();
        TNTBox tnt = go.AddComponent<TNTBox>();
        tnt.typeOfExplosive = type;
        tnt.boomPrefab = Effect("TNTBoom", 1);
        tnt.greenBoomPrefab = Effect("NitroBoom", 1);
        Collider<BoxCollider2D>(Make(go.name + "HitBox", go, go.transform.position.x, go.transform.position.y), 4, 4, true).gameObject.AddComponent<BoxHitBox>();
    }

    /// <summary>
    /// Each shooter gets its own bullet prefab, with speed 8 and gravity 0. Its 16 by 6 trigger,
    /// centred at y = 2, puts it on layer 2.
    /// </summary>
    static ShootingEnemy Shooter(string name, float x)
    {
        GameObject bullet = Prefab("Bullet", p =>
        {
            Body(p, RigidbodyType2D.Dynamic).gravityScale = 0;
            Collider<BoxCollider2D>(p, 0.3f, 0.3f);
            p.AddComponent<Bullet>().speed = 8;
        });
        GameObject go = Make(name, null, x, 2);
        Collider<BoxCollider2D>(go, 16, 6, true);
        go.AddComponent<Animator>();
        ShootingEnemy shooter = go.AddComponent<ShootingEnemy>();
        shooter.bulletPrefab = bullet;
        return shooter;
    }

    // --- Boss levels ---

    static void BossLevel(GameManager gm, int town)
    {
        // The boss UI is added to GameCanvas. The health bar starts at 100 to match bossHealth,
        // and the shield label starts at "3". The three phase labels, each with an Animator, are
        // handed to the boss.
        gm.bossHealthBar = Make("BossHealthBar", GameObject.Find("GameCanvas")).AddComponent<Slider>();
        gm.bossHealthBar.value = 100;
        gm.shieldsLabel = Label("ShieldsLabel", GameObject.Find("GameCanvas"), "3");
        var labels = new List<GameObject>();
        for (int i = 1; i <= 3; i++)
        {
            GameObject label = Make("PhaseLabel" + i, GameObject.Find("GameCanvas"));
            label.AddComponent<Animator>();
            labels.Add(label);
        }
        GameObject missile = Prefab("BossMissile", p =>
        {
            Body(p, RigidbodyType2D.Dynamic).gravityScale = 0;
            Collider<BoxCollider2D>(p, 0.5f, 0.5f);
            p.AddComponent<BossMissile>().speed = 6;
        });
        // The boss nitro prefab gets a plain 1 by 1 collider, then the Animator, TNTBox and hitbox
        // child that Explosive adds.
        GameObject nitro = Prefab("BossNitro", p =>
        {
            Collider<BoxCollider2D>(p);
            Explosive(p, TNTBox.Type.nitro);
        });
        // Six nitro points are placed at x = 7, 10, 13, 16, 19 and 22 (4 + 3i), with y = 2.
        // DayBoss and NightCityBoss both use them.
        var points = Enumerable.Range(1, 6).Select(i => Make("NitroPoint" + i, null, 4 + 3 * i, 2).transform).ToList();

        // Town 1, 2 or 3 picks DayBoss, ForestBoss or NightCityBoss by index town - 1. The boss
        // stands at (25, 4) with a 4 by 6 trigger.
        gm.boss = Make(new[] { "DayBoss", "ForestBoss", "NightCityBoss" }[town - 1], null, 25, 4);
        Collider<BoxCollider2D>(gm.boss, 4, 6, true);
        gm.boss.AddComponent<Animator>();
        if (town == 1)
        {
            DayBoss boss = gm.boss.AddComponent<DayBoss>();
            boss.phaseLabels = labels;
            boss.startDuration = 2;
            boss.shootPlayerDuration = 5;
            boss.airBombSpawnTNTDuration = 7;
            boss.TNTBlowDuration = 3;
            boss.stunnedDuration = 2;
            boss.bossHealth = 100;
            boss.TNTBoxPrefab = nitro;
            boss.TNTPoints = points;
            // DayBoss's air bomb zone starts with its collider disabled.
            boss.airBombZone = Make("AirBombZone", null, 10, 6);
            boss.airBombZone.tag = "AirBombZone";
            Collider<BoxCollider2D>(boss.airBombZone, 10, 10, true).enabled = false;
            for (int i = 1; i <= 2; i++)
            {
                // The helper shooters stand at x = 10 and 20, and their trigger colliders start
                // disabled.
                ShootingEnemy shooter = Shooter("Shooter" + i, 10 * i);
                shooter.GetComponent<BoxCollider2D>().enabled = false;
                boss.shooterList.Add(shooter.gameObject);
            }
        }
        else if (town == 2)
        {
            ForestBoss boss = gm.boss.AddComponent<ForestBoss>();
            // StoneSpawn is a child of the boss placed at world (20, 12), and it is not stored in
            // any field.
            Make("StoneSpawn", gm.boss, 20, 12);
            boss.phaseLabels = labels;
            boss.startDuration = 2;
            boss.shootPlayerDuration = 5;
            boss.earthShakeDuration = 4;
            boss.spawnCreaturesDuration = 3;
            boss.stunnedDuration = 2;
            boss.bossHealth = 100;
            boss.fireMissilePrefab = missile;
            // The fire walker prefabs are given speed and power but no target position, unlike the
            // walkers in NormalLevel.
            boss.ejSpawnPoint = Make("EjSpawnPoint", null, 15, 1.5f).transform;
            boss.fireEjPrefab = Prefab("FireEj", p =>
            {
                MovingEnemy walker = Walker(p).AddComponent<MovingEnemy>();
                walker.speed = 2;
                walker.power = 300;
            });
            boss.fireEjLeftPrefab = Prefab("FireEjLeft", p =>
            {
                MovingEnemyLeft walker = Walker(p).AddComponent<MovingEnemyLeft>();
                walker.speed = 2;
                walker.power = 300;
            });
            // Stones are dynamic 0.8 by 0.8 trigger hazards with a ParticlesSelfDestroy time of 3.
            boss.stonePrefab = Prefab("Stone", p =>
            {
                Body(p, RigidbodyType2D.Dynamic);
                Collider<BoxCollider2D>(p, 0.8f, 0.8f, true);
                p.AddComponent<Hazard>();
                p.AddComponent<ParticlesSelfDestroy>().time = 3;
            });
        }
        else
        {
            NightCityBoss boss = gm.boss.AddComponent<NightCityBoss>();
            boss.phaseLabels = labels;
            boss.startDuration = 2;
            boss.shootPlayerDuration = 6;
            boss.raiseWaterDuration = 6;
            boss.spawnNitroDuration = 7;
            boss.stunnedDuration = 2;
            boss.bossHealth = 100;
            boss.fireMissilePrefab = missile;
            boss.nitroBoxPrefab = nitro;
            boss.nitroPoints = points;
            // The water starts at y = -3 with a 40 by 4 trigger and a kinematic body, and
            // BossWater is given a target of y = 1 at speed 2.
            boss.water = Make("Water", null, 15, -3);
            Collider<BoxCollider2D>(boss.water, 40, 4, true);
            Body(boss.water);
            BossWater water = boss.water.AddComponent<BossWater>();
            water.targetPosition = new Vector2(15, 1);
            water.speed = 2;
        }
    }

    /// <summary>
    /// This setup serves both the level walkers and the boss fire walkers: a kinematic body, a 1 by
    /// 1 collider that is not a trigger, a sprite and a Hazard.
    /// </summary>
    static GameObject Walker(GameObject p)
    {
        Body(p);
        Collider<BoxCollider2D>(p);
        p.AddComponent<SpriteRenderer>();
        p.AddComponent<Hazard>();
        return p;
    }
}
