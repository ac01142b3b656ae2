// The start (host): the game scene, built in code as Unity loads it from the scene file: root
// objects with the game's components; prefabs (stages, balls, kicker, screens, popups, bars) as
// blank hierarchies (Blank.cs). The serialized values the code needs are set beside the object
// that holds them; assets come from Resources/<Type>.json, the Generator's lists from
// Resources/Generator.json, each stage prefab's values from Resources/<its path>.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Blank;

public static class Scene
{
    static readonly Type[] Game = typeof(LevelManager).Assembly.GetTypes();

    static IEnumerable<Type> Kinds(Type baseType) =>
        Game.Where(t => baseType.IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericTypeDefinition);

    static AnimationCurve Line => AnimationCurve.Linear(0, 0, 1, 1);

    /// <summary>Sets the first serialized field of the given type (e.g. a screen's ScreenType).</summary>
    static void SetKind(object o, Type fieldType, object value)
    {
        for (var t = o.GetType(); t != null; t = t.BaseType)
            foreach (var f in t.GetFields(All))
                if (f.FieldType == fieldType) { f.SetValue(o, value); return; }
    }

    /// <summary>Builds the scene (again after EngineLoop.Reset: nothing of an earlier one is kept).</summary>
    public static void Build()
    {
        stages.Clear();
        Blank.Clear();
        var content = Asset<Conten>();

        // --- prefabs -----------------------------------------------------------------------
        // Each skin good carries its own blank ball or hero prefab, named after the good.
        Set(content, ("testBallPrefab", BallPrefab("Ball")), ("humanTestInfo", HumanPrefab("Human")),
            ("emojiPrefab", Prefab<Emoji>("Emoji", e => Set(e, ("animTime", 0.3f), ("showTime", 1f), ("goalSpeedCoefficient", 1f), ("goalScaleCoefficient", 1f))).gameObject),
            ("arrowPrefab", Prefab<Arrow>("Arrow", a => Set(a, ("moveSpeed", 1f), ("rotationSpeed", 90f), ("moveCurve", Line))).gameObject));
        foreach (var good in content.CoolShopGoods.Goods)
            good.SkinPrefab = good.InventoryType == Profile.InventoryType.Ball ? BallPrefab(good.Name + "Ball").gameObject : HumanPrefab(good.Name).gameObject;

        var kicker = Prefab<PlayerAnimation>("Kicker", k =>
        {
            k.gameObject.AddComponent<Player>();
            Set(k, ("moveTime", 0.5f), ("zOffset", -1.5f), ("playerMoveAnimationCurve", Line), ("curveScale", 1f));
        });

        // --- camera, input ---------------------------------------------------------------------
        Make<Camera>("Main Camera", null, cam =>
        {
            cam.gameObject.tag = "MainCamera";
            var f = cam.gameObject.AddComponent<CameraFollower>();
            f.offset = f.bonusLevelOffset = f.usualSequenceChallengeOffset = new Vector3(0, 4, -8);
            f.newLevelDuration = 1f;
            f.newLevelCurve = Line;
            f.newLevelAnglesCurve = Line;
        });
        var eventSystem = Make<EventSystem>("EventSystem");
        Make<TouchManager>("TouchManager", null, t => Set(t, "mainEventSystem", eventSystem));

        // --- level: aim, drag area, level, generator, level manager ----------------------------
        // The drag target: a full-screen image on the UI canvas with BezieControll and the three
        // kick curves it switches between. Curve end points lie on the goal line: BezieControll
        // puts them 100 short of StablePosition1; a straight drag (540 960) lifts the control
        // point 4 above it, to the middle of the goal.
        var aim = Make<Aim>("Aim");
        var ui = Make<Canvas>("UI", null, c => c.gameObject.AddComponent<CanvasScaler>(), true);
        Make<BezieControll>("DragArea", ui.transform, b =>
        {
            b.gameObject.AddComponent<Image>();
            foreach (var (field, kind) in new[] { ("bezieCurve", typeof(UsualBezieCurve)), ("bonusLevelBezieCurve", typeof(BonusLevelBezieCurve)), ("usualSequenceChallengeCurve", typeof(UsualSequenceChallengeCurve)) })
            {
                var curve = b.gameObject.AddComponent(kind);
                Fill(curve);
                ((Transform)Get(curve, "stablePosition1")).localPosition = new Vector3(0, -2.5f, 127);
                Set(b, field, curve);
            }
            Set(b, ("maxXOffset", 10f), ("maxYOffset", 6f), ("minOffset", 0.5f));
        });

        // The player's profile (StatisticsManager makes it in Awake) comes before the level, the
        // kicker and the shop, which read it in their own Awake.
        Make<StatisticsManager>("StatisticsManager");
        var level = Make<Level>("Level", null, l =>
        {
            Set(l, ("playerAnimationPrefab", kicker), ("aim", aim), ("levelCoinsReward", 20),
                ("specialLevelCoinsReward", 50), ("delayForNexStage", 1f), ("minYPosition", -5f),
                ("minXPosition", -30f), ("maxXPosition", 30f));
        });
        var generator = Make<Generator>("Generator", null, Generate);
        // On the canvas, where the buy-hero popup looks for it.
        Make<LevelManager>("LevelManager", ui.transform, m =>
        {
            Set(m, ("level", level), ("generator", generator), ("content", content),
                ("gameKeyPrefab", Prefab<GameKey>("GameKey", k => k.gameObject.AddComponent<SphereCollider>().isTrigger = true)),
                ("minLevelsForGift", 5), ("minLevelsBetweenHumanPopup", 5), ("levelForDailyReward", 15));
        });

        // --- map of levels (Map, MapGenerator, MapBall, MapCameraController; MapUI and the swipe
        // area on the canvas): laid out at x -3000 when a challenge closes (LevelManager.OpenMap).
        var mapCamera = Make<MapCameraController>("MapCamera", null, c => c.gameObject.AddComponent<Camera>());
        var mapGenerator = Make<MapGenerator>("MapGenerator", null, g => Set(g, ("mapCamera", mapCamera.GetComponent<Camera>()),
            ("stages", Enum.GetValues(typeof(StageType)).Cast<StageType>().Select(MapStagePrefab).ToList()), ("numberPrefab", MapNumberPrefab()),
            ("groundMeshFilter", Go("Ground", g.transform, typeof(MeshFilter), typeof(MeshRenderer)).GetComponent<MeshFilter>())));
        MapBall MapBallOf(string name) => Make<MapBall>(name, null, b => { b.gameObject.AddComponent<Rigidbody>().useGravity = false; b.gameObject.AddComponent<SimpleImagesHandler>(); });
        Make<Map>("Map", null, m => Set(m, ("generator", mapGenerator), ("ball", MapBallOf("MapBall")), ("nextLevelMapBall", MapBallOf("NextLevelMapBall")),
            ("playerAnimationPrefab", kicker), ("mapCameraController", mapCamera), ("maxOffset", 5f)));
        Make<MapSwipeController>("MapSwipeArea", ui.transform, a => a.gameObject.AddComponent<Image>());
        // The map's UI belongs to the map scene: hidden until the map loads (SceneManager.LoadScene).
        Make(typeof(MapUI), "MapUI", ui.transform, null, false);
        // The debug panel plug-in's opener (its stand-in, stubs/DebugPanel).
        Make<Button>("DebugPanel", ui.transform).onClick.AddListener(DebugController.Open);

        // --- UI: screens, bars, popups ----------------------------------------------------------
        var screens = Go("Screens", ui.transform);
        var popups = Go("Popups", ui.transform);
        var screenPrefabs = new List<BaseScreen>();
        foreach (ScreenType type in Enum.GetValues(typeof(ScreenType)))
        {
            // Each screen class; the popup overlay (dimmer) is a plain screen.
            var kind = Kinds(typeof(BaseScreen)).FirstOrDefault(t => t.Name == type + "Screen" || t.Name == type + "Window") ?? (type == ScreenType.Popup ? typeof(BaseScreen) : null);
            if (kind == null) continue;
            var s = (BaseScreen)Make(kind, type + "Screen", Prefabs, ui: true, set: c =>
            {
                SetKind(c, typeof(ScreenType), type);
                if (c is DeadScreen) Set(c, "timerTime", 10f);
                if (c is GameScreen) Set(c, "timeShowTutor", 3f);
                // The challenge end screen's claim buttons carry their label.
                if (c is ChallengeEndScreen)
                    foreach (var f in new[] { "claimButton", "claimX5Button" })
                        Set(c, f, Make<Button>(f, c.transform, b => Go("label", b.transform, typeof(Text))));
                if (!(c is Ui.Screens.Shop.ShopWindow)) return;
                // The shop: one colour per category page (Home first), the category order.
                Set(c, ("categoryPriority", Enum.GetValues(typeof(Shop.CoolShop.CoolShopCategory)).Cast<Shop.CoolShop.CoolShopCategory>().ToList()),
                    ("CategoryColor", new List<Color> { Color.white, Color.yellow, Color.green, Color.blue, Color.red }),
                    ("enabledButtonColor", Color.white), ("disabledButtonColor", Color.gray),
                    ("RevealAnimationCurve", Line), ("DisappearAnimationCurve", Line));
            });
            // The shop's Heroes tab button stands for heroes; the menu's highlight of affordable
            // balls is a button.
            if (s is Ui.Screens.Shop.ShopWindow)
            {
                Set(Get(s, "humanShopButton"), "isHumanButton", true);
                // Buttons bound in the editor to the window's own handlers.
                Make<Button>("backButton", s.transform, ui: true).onClick.AddPersistentListener(s, "OnBackButtonClicked");
                Make<Button>("randomButton", s.transform, ui: true).onClick.AddPersistentListener(s, "OnUnlockRandom");
                // The pager swipes its own ScrollRect (RequireComponent), a screen wide, over its
                // content of pages.
                var pager = (SwipeControllerV)Get(s, "_pager");
                var scroll = pager.GetComponent<ScrollRect>();
                UnityEngine.Object.Destroy(((ScrollRect)Get(pager, "scrollRect")).gameObject);
                scroll.content = (RectTransform)Get(pager, "content");
                ((RectTransform)pager.transform).sizeDelta = scroll.content.sizeDelta = new Vector2(Screen.width, Screen.height);
                Set(pager, "scrollRect", scroll);
                // The category label is a text that the page's category term localizes.
                ((Component)Get(s, "CategoryLabel")).gameObject.AddComponent<Text>();
            }
            // The dead screen's countdown circle (its button, fill and hint) is a canvas of its own,
            // which the timer's end takes away.
            if (s is DeadScreen)
            {
                var countdown = Go("Countdown", s.transform, typeof(Canvas)).transform;
                foreach (var f in new[] { "continueCircleButton", "timerImage", "percentText" })
                    ((Component)Get(s, f)).transform.SetParent(countdown, false);
            }
            if (s is MenuScreen) ((GameObject)Get(s, "NewAvailableForPurchase")).AddComponent<Button>();
            // The debug screen's test popup list names each popup type.
            if (s is DebugScreen) ((Dropdown)Get(s, "testPopupDropDown")).options = Enum.GetNames(typeof(PopupType)).Select(n => new Dropdown.OptionData { text = n }).ToList();
            screenPrefabs.Add(s);
        }
        Make<UiManager>("UiManager", ui.transform, u =>
        {
            Set(u, ("allScreensPrefabs", screenPrefabs), ("screenTransform", screens.transform),
                ("stageBarTransform", Go("StageBar", ui.transform).transform),
                ("keyBarTransform", Go("KeyBar", ui.transform).transform),
                ("coinBarTransform", Go("CoinBar", ui.transform).transform),
                ("needShowCoinsScreenTypes", new List<ScreenType> { ScreenType.Menu, ScreenType.End, ScreenType.Shop }),
                ("timeToShowDead", 1f), ("timeToShowEnd", 1f), ("skipLevelScaleSize", 1.2f),
                ("levelsCountForSkipButtonSize", 3), ("ipadReferenceResolution", new Vector2(1536, 2048)),
                ("scaler", ui.GetComponent<CanvasScaler>()));
            var bar = Prefab<UsualLevelBar>("UsualLevelBar", b => Set(b, ("distanceBetweenStages", 60f), ("distanceForBorderElements", 40f)), true);
            // The bonus level's bar: a ball for each of its shots (Stages/BonusStage: 3).
            var bonusBar = Prefab<BonusLevelStages>("BonusLevelStages", b => Set(b, "ballsImage", Enumerable.Range(1, 3).Select(i => Make<Image>("ball" + i, b.transform)).ToList()), true);
            // The key bar's keys start hidden; collected keys light up.
            Set(u, ("coinBarPrefab", Prefab<CoinBar>("CoinBar", b => Set(b, ("beginScale", 1f), ("endScale", 1.2f)), true)),
                ("keysBarPrefab", Prefab<KeyBar>("KeyBar", b => Set(b, ("keys", new[] { 1, 2, 3 }.Select(i => Make<KeyImage>("key" + i, b.transform, k => k.ViewCanvasGroup.alpha = 0)).ToList()),
                    ("delayTimeOnCollect", 0.3f), ("showOnSreensTime", 2f), ("hideTime", 0.3f)), true)));
            var bars = typeof(UiManager).GetNestedType("LevelStageBarInfo", All);
            var barInfos = new List<object>();
            foreach (LevelType lt in Enum.GetValues(typeof(LevelType)))
            {
                var info = Activator.CreateInstance(bars);
                Set(info, ("levelType", lt), ("stageBarPrefab", lt == LevelType.Bonus ? (StagesBar)bonusBar : bar));
                barInfos.Add(info);
            }
            Set(u, "levelStageBarInfos", barInfos);
        });
        Make<AnnouncerController>("AnnouncerController", ui.transform, a =>
        {
            var win = Prefab<WinAnnouncer>("WinAnnouncer", null, true);
            Set(a, ("winAnnouncersPrefabs", new[] { win }), ("difficultWinAnnouncerPrefabs", new[] { win }));
        });
        // The cross-promo views wait hidden until the UiManager shows them; each has its placement
        // and is a button whose click goes to the view.
        foreach (var view in ui.GetComponentsInChildren<Dratenex.CrossPromo.CrossPromoView>())
        {
            view.gameObject.SetActive(false);
            Set(view, "_placement", view.name == "crossPromoMainScreenView" ? "main" : "restart");
            view.gameObject.AddComponent<Button>().onClick.AddListener(view.OnBannerClicked);
        }
        var popupList = new List<BasePopup>();
        foreach (PopupType type in Enum.GetValues(typeof(PopupType)))
        {
            var kind = Kinds(typeof(BasePopup)).FirstOrDefault(t => t.Name == type + "Popup" || t.Name == type + "PopupScreen") ?? (type == PopupType.Mission ? typeof(MissionsPopup2) : type == PopupType.Prize ? typeof(GiftPopup) : typeof(BasePopup));
            var p = (BasePopup)Make(kind, type + "Popup", popups.transform, c =>
            {
                SetKind(c, typeof(PopupType), type);
                // Opens by scaling up in 0.3 s and closes by scaling back down.
                var open = c.gameObject.AddComponent<ScaleAnimation>();
                Set(open, ("beginScale", 0f), ("endScale", 1f), ("useAsShow", true), ("showUiAnimationInfo", new UiAnimationInfo { duration = 0.3f }));
                Set(c, "animations", new List<BaseAnimation> { open });
                if (c is MissionsPopup2)
                    Set(c, "missionPanels", Enumerable.Range(0, 3).Select(i => Make<UiMissionPanel>("panel" + i, c.transform, ui: true)).ToList());
            }, false);
            PopupLayout(p);
            popupList.Add(p);
        }
        Make<PopupManager>("PopupManager", null, p =>
        {
            Set(p, ("allPopupsPrefabs", popupList), ("popupTransform", popups.transform));
            // The countries where the GDPR consent popup is asked (EU, EEA, UK).
            Set(p, "gdprCountryCodeList", new List<string> { "AT", "BE", "BG", "HR", "CY", "CZ", "DK", "EE", "FI", "FR", "DE", "GR", "HU", "IE",
                "IT", "LV", "LT", "LU", "MT", "NL", "PL", "PT", "RO", "SK", "SI", "ES", "SE", "IS", "LI", "NO", "GB" });
        });

        // --- services: ads, purchases, analytics, sound, haptics, missions, shop, pools ... -------
        foreach (var name in new[] { "AdvertisingManager", "AdsChecker", "AnalyticsManager",
                     "Shop.ShopInstaller", "ShopContainer", "UiTutorialHandler", "Common.PoolManager", "BackgroundSuspender" })
        {
            var kind = Game.FirstOrDefault(t => t.FullName == name);
            if (kind == null) Debug.LogWarning("host: no component " + name); else Make(kind, kind.Name);
        }
        // Sound: a clip for each game sound; haptics: a feel for each event.
        Make<SoundManger>("SoundManger", null, m => Set(m, "soundList", Enum.GetValues(typeof(GameSoundType)).Cast<GameSoundType>().Select(t =>
            new SoundInfo { soundType = t, audioClip = new AudioClip { name = t.ToString() }, volume = 1, pitch = 1, isSecondChenal = t == GameSoundType.Crowd }).ToList()));
        Make<Taptics>("Taptics", null, t =>
        {
            foreach (var (field, feel) in new[] { ("button", "Selection"), ("giftOpen", "Success"), ("collision", "LightImpact"), ("coin", "LightImpact"), ("shot", "MediumImpact"), ("goal", "Success"), ("fire", "SoftImpact") })
                Set(t, field + "TapticSettings", Enum.Parse(typeof(MoreMountains.NiceVibrations.HapticTypes), feel));
            Set(t, "delayOnFireTaptic", 0.5f);
        });
        Make<NotificationManager>("NotificationManager", null, n =>
        {
            Set(n, ("time", new Vector2(8 * 3600, 24 * 3600)), ("notificationColor", (Color32)Color.white));
        });
        Make<IAPManager>("IAPManager", null, m => Set(m, "productInfos", new[] { IAPType.NoADS, IAPType.NoADSOffer }.Select(t => new ProductInfo
            { iapType = t, productType = UnityEngine.Purchasing.ProductType.NonConsumable, androidId = t.ToString().ToLower(), iosId = t.ToString().ToLower() }).ToList()));
        Make<MissionManager>("MissionManager", null, m =>
        {
            Set(m, "baseMissionsPrefabs", Kinds(typeof(BaseMission)).Select(k => (BaseMission)Make(k, k.Name, Prefabs, c =>
                SetKind(c, typeof(MissionType), Enum.GetValues(typeof(MissionType)).Cast<MissionType>().LastOrDefault(v => k.Name.StartsWith(v.ToString()))))).ToList());
            Set(m, ("beginCustomDateForSpecialPrize", new CustomDate { year = 2020, month = 1, day = 1 }),
                ("endCustomDateForSpecialPrize", new CustomDate { year = 2020, month = 1, day = 2 }),
                ("missionCountForGift", 3), ("minLevelsForMissions", 3));
        });
    }

    /// <summary>The inner layout the popups' code reaches through the hierarchy: the buy text's
    /// shadow; the offer's hide handler, its timer two groups deep and the old price on a backing
    /// image; a day cell per scheduled day, each a button whose prizes have an image and an icon.</summary>
    static void PopupLayout(BasePopup p)
    {
        if (p is BuyHumanPopup) ((Component)Get(p, "buyTextLocalize")).gameObject.AddComponent<Shadow>();
        // The chest: nine reward buttons to open with the keys.
        if (p is GameKeyPopupScreen) Set(p, "rewardButtons", Enumerable.Range(0, 9).Select(i => Make<GameKeyRewardButton>("reward" + i, p.transform)).ToList());
        if (p is OfferPopup)
        {
            p.gameObject.AddComponent<PopupHandler>();
            ((Component)Get(p, "timeToEndText")).transform.SetParent(Go("Timer", Go("TimerGroup", p.transform).transform).transform, false);
            ((Component)Get(p, "oldPrice")).transform.SetParent(Go("OldPriceBack", p.transform, typeof(Image)).transform, false);
        }
        if (!(p is DailyPopup)) return;
        var days = Enumerable.Range(0, GameInSchedule.DAY_COUNT).Select(i => Make<DailyPopupObject>("day" + i, p.transform, c => c.gameObject.AddComponent<Button>())).ToList();
        foreach (var day in days)
            foreach (var prize in new[] { "humanPrize", "ballPrize" })
            {
                var g = (GameObject)Get(day, prize);
                g.AddComponent<Image>();
                Go("Icon", g.transform, typeof(Image));
            }
        Set(p, "dailyPopupObjects", days);
    }

    static HumanInfo HumanPrefab(string name) => Prefab<HumanInfo>(name, h => h.gameObject.AddComponent<Animator>());

    /// <summary>A ball: tag "Ball", layer 8, a body and a sphere, its flight numbers (a kick flies
    /// about a second, a step shorter than a goal trigger is deep).</summary>
    static Ball BallPrefab(string name) => Prefab<Ball>(name, b =>
    {
        b.gameObject.tag = "Ball";
        b.gameObject.layer = 8;
        var body = b.gameObject.AddComponent<Rigidbody>();
        body.useGravity = false;
        var sphere = b.gameObject.AddComponent<SphereCollider>();
        sphere.radius = 0.25f;
        var physics = b.GetComponent<BallPhysics>() ?? b.gameObject.AddComponent<BallPhysics>();
        Set(physics, ("mainRigidbody", body), ("sphereCollider", sphere), ("speed", 20f), ("speedCoefficient", 0.2f),
            ("bezieLayer", 1), ("movingAnimationCurve", AnimationCurve.Constant(0, 1, 1)), ("yOffsetCurve", AnimationCurve.Constant(0, 1, 0)));
        Set(b, "minStagesForFireTrail", 3);
    });

    /// <summary>The Generator's stage lists (Resources/Generator.json, JsonUtility over its
    /// serialized fields), and a stage prefab for every path they name.</summary>
    static void Generate(Generator g)
    {
        var json = Resources.Load<TextAsset>("Generator");
        if (json != null) JsonUtility.FromJsonOverwrite(json.text, g);
        Set(g, ("fieldTribunePrefab", Tribune()),
            ("lastFieldTribunePrefab", Go("LastTribune", Prefabs)));
        foreach (var group in (System.Collections.IList)Get(g, "pregeneratedStages"))
        {
            var paths = (List<string>)Get(group, "levelPaths");
            Set(group, "levels", paths.Select(StagePrefab).ToList());
        }
        foreach (var c in (System.Collections.IList)Get(g, "challengeStages"))
            StagePrefab((string)Get(c, "path"));
    }

    static readonly Dictionary<string, Stage> stages = new Dictionary<string, Stage>();

    /// <summary>A stage prefab at "Stages/&lt;Stage class&gt;/&lt;n&gt;": that class on the root, its values
    /// from Resources/&lt;path&gt;.json; a 12 x 50 field (a kick rests on it behind the goal), the ball
    /// spot a step before it (a game key lands in the stage's first unit, ahead of it), a goal
    /// (trigger) 27 ahead, a coin on the way; a list of humans or targets
    /// the class holds (and not yet filled) gets two.</summary>
    static Stage StagePrefab(string path)
    {
        if (stages.TryGetValue(path, out var done)) return done;
        var data = Resources.Load<TextAsset>(path);
        var kind = Kinds(typeof(Stage)).FirstOrDefault(t => t.Name == Path.GetFileName(Path.GetDirectoryName(path))) ?? typeof(Stage);
        var stage = (Stage)Make(kind, path.Replace('/', '_'), Prefabs, c =>
        {
            var field = Go("Field", c.transform, typeof(MeshRenderer));
            field.transform.localScale = new Vector3(12, 0.1f, 50);
            field.transform.localPosition = new Vector3(0, 0, 25);
            var spot = Go("BallSpot", c.transform);
            spot.transform.localPosition = new Vector3(0, 0, -1);
            Set(c, ("planeRenderer", field.GetComponent<MeshRenderer>()), ("ballPositionTransform", spot.transform),
                ("footballGoals", new[] { Trigger(typeof(FootballGoal), "Goal", c.transform, new Vector3(0, 1.5f, 27), new Vector3(6, 3, 1)) }),
                ("coins", new[] { Trigger(typeof(Coin), "Coin", c.transform, new Vector3(0, 1, 14), Vector3.one) }));
            foreach (var f in kind.GetFields(All))
                if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>) && typeof(Component).IsAssignableFrom(f.FieldType.GetGenericArguments()[0]) && !f.FieldType.GetGenericArguments()[0].IsAbstract && f.GetValue(c) == null && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
                    Set(c, f.Name, new[] { -2f, 2f }.Select(x => Trigger(f.FieldType.GetGenericArguments()[0], f.Name, c.transform, new Vector3(x, 1, 25), Vector3.one)).ToList());
            if (kind == typeof(Stage)) Dressing(c.transform);
            if (data != null) JsonUtility.FromJsonOverwrite(data.text, c);
        });
        stages[path] = stage;
        Resources.Add(path, stage);
        return stage;
    }

    /// <summary>A plain stage's figures and props, off the straight kick's path: a goalkeeper
    /// (Enemy, GoalKeeperAnimation) moving across the goal line (MovingObstacle), a defender
    /// (Enemy, EnemyAnimation) beside the path, a crate of two parts (BreakingObstacle).</summary>
    static void Dressing(Transform stage)
    {
        var keeper = Go("GoalKeeper", stage, typeof(Rigidbody), typeof(Enemy), typeof(GoalKeeperAnimation), typeof(MovingObstacle));
        keeper.transform.localPosition = new Vector3(-2, 0, 26);
        keeper.GetComponent<Rigidbody>().isKinematic = true;
        var from = Go("From", stage); from.transform.localPosition = new Vector3(-2, 0, 26);
        var to = Go("To", stage); to.transform.localPosition = new Vector3(2, 0, 26);
        Set(keeper.GetComponent<GoalKeeperAnimation>(), ("useSpeed", true), ("speedCoefficient", 5f));
        Set(keeper.GetComponent<MovingObstacle>(), ("movingTransform", keeper.GetComponent<Rigidbody>()), ("fromTransfrom", from.transform), ("toTransform", to.transform),
            ("toDuration", 1f), ("isUseFromAsTo", true), ("toAnimationCurve", Line), ("toRotateAnimationCurve", AnimationCurve.Constant(0, 1, 0)));
        var defender = Go("Defender", stage, typeof(Rigidbody), typeof(Enemy), typeof(EnemyAnimation));
        Go("Model", defender.transform, typeof(EnemyAnimationEvent));
        defender.transform.localPosition = new Vector3(-4, 0, 14);
        defender.GetComponent<Rigidbody>().isKinematic = true;
        Set(defender.GetComponent<EnemyAnimation>(), ("useSpeed", true), ("speedCoefficient", 2f), ("timeForDanceAnimation", 0.5f));
        var crate = Go("Crate", stage);
        crate.transform.localPosition = new Vector3(4, 0.5f, 10);
        var parts = new[] { -0.3f, 0.3f }.Select(x =>
        {
            var part = Go("Part", crate.transform, typeof(BoxCollider), typeof(Rigidbody));
            part.transform.localPosition = new Vector3(x, 0, 0);
            part.GetComponent<BoxCollider>().size = new Vector3(0.6f, 1, 1);
            part.GetComponent<Rigidbody>().isKinematic = true;
            return part.AddComponent<BreakingObstaclePart>();
        }).ToList();
        Set(crate.AddComponent<BreakingObstacle>(), "breakingParts", parts);
    }

    /// <summary>The map's stage of one type: a 12 x 50 plane 30 ahead (a stage i lies at 30 i), its
    /// ball spot and its goals.</summary>
    static MapStage MapStagePrefab(StageType type) => Prefab<MapStage>("MapStage_" + type, m =>
    {
        m.transform.localPosition = new Vector3(0, 0, 30);
        var plane = Go("Plane", m.transform, typeof(MeshFilter), typeof(MeshRenderer));
        var spot = Go("BallSpot", m.transform); spot.transform.localPosition = new Vector3(0, 0, 2);
        var goals = Go("Goals", m.transform); goals.transform.localPosition = new Vector3(0, 0, 27);
        Set(m, ("stageType", type), ("planeRenderer", plane.GetComponent<MeshRenderer>()), ("ballTransformPosition", spot.transform), ("footballGoalsTransform", goals.transform));
    });

    /// <summary>A level number on the map: a digit mesh for each of 0-9, a unit apart.</summary>
    static MapNumber MapNumberPrefab() => Prefab<MapNumber>("MapNumber", n =>
    {
        var info = typeof(MapNumber).GetField("allNumbers", All).FieldType.GetGenericArguments()[0];
        var digits = (System.Collections.IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(info));
        foreach (var ch in "0123456789")
        {
            var d = Activator.CreateInstance(info, true);
            info.GetField("number").SetValue(d, ch);
            info.GetField("meshFilterPrefab").SetValue(d, Go("Digit" + ch, n.transform, typeof(MeshFilter)).GetComponent<MeshFilter>());
            digits.Add(d);
        }
        Set(n, ("allNumbers", digits), ("numberScale", 1f), ("distanceBetweenNumbers", 1f));
    });

    /// <summary>A stage's tribune with a spectator (NpcAnimation on its own animator).</summary>
    static GameObject Tribune()
    {
        var tribune = Go("Tribune", Prefabs);
        var fan = Go("Spectator", tribune.transform, typeof(Animator));
        Set(fan.AddComponent<NpcAnimation>(), "animator", fan.GetComponent<Animator>());
        return tribune;
    }

    static Component Trigger(Type type, string name, Transform parent, Vector3 at, Vector3 size)
    {
        var go = Go(name, parent);
        go.transform.localPosition = at;
        var box = go.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = size;
        // A human stands on an animator; a limb (PhysicsPart) takes the ball's hit.
        if (type == typeof(Ragdoll)) { go.AddComponent<Animator>(); Trigger(typeof(PhysicsPart), "Body", go.transform, Vector3.zero, size); }
        return go.AddComponent(type);
    }
}
