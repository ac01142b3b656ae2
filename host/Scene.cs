// The start (host): the game scene, built in code as Unity would load it from the scene file.
// Root objects carry the game's own components; prefabs (stages, ball, kicker, screens, popups,
// bars) are blank placeholder hierarchies (Blank.cs) under the inactive "Prefabs" holder. The
// serialized values the code needs are set here, beside the object that holds them; settings
// assets come from Resources/*.json (Blank.Asset), the Generator's stage lists from
// Resources/Generator.json and each stage prefab's values from Resources/<its path>.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

static class Scene
{
    static readonly Type[] Game = typeof(LevelManager).Assembly.GetTypes();

    static IEnumerable<Type> Kinds(Type baseType) =>
        Game.Where(t => baseType.IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericTypeDefinition);

    static AnimationCurve Line => AnimationCurve.Linear(0, 0, 1, 1);

    /// <summary>Sets the first serialized field of the given type (e.g. a screen's ScreenType).</summary>
    static void SetKind(object o, Type fieldType, object value)
    {
        for (var t = o.GetType(); t != null; t = t.BaseType)
            foreach (var f in t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
                if (f.FieldType == fieldType) { f.SetValue(o, value); return; }
    }

    public static void Build()
    {
        var content = Blank.Asset<Conten>();

        // --- prefabs -----------------------------------------------------------------------
        var ball = Blank.Prefab<Ball>("Ball", b =>
        {
            b.gameObject.tag = "Ball";
            b.gameObject.layer = 8;
            var body = b.gameObject.AddComponent<Rigidbody>();
            body.useGravity = false;
            var sphere = b.gameObject.AddComponent<SphereCollider>();
            sphere.radius = 0.25f;
            var physics = b.GetComponent<BallPhysics>() ?? b.gameObject.AddComponent<BallPhysics>();
            Blank.Set(physics, "mainRigidbody", body);
            Blank.Set(physics, "sphereCollider", sphere);
            Blank.Set(physics, "speed", 20f);
            Blank.Set(physics, "speedCoefficient", 1f);
            Blank.Set(physics, "bezieLayer", 1);
            Blank.Set(physics, "movingAnimationCurve", Line);
            Blank.Set(physics, "yOffsetCurve", AnimationCurve.Constant(0, 1, 0));
            Blank.Set(b, "minStagesForFireTrail", 3);
        });
        Blank.Set(content, "testBallPrefab", ball);
        var human = Blank.Prefab<HumanInfo>("Human", h => h.gameObject.AddComponent<Animator>());
        Blank.Set(content, "humanTestInfo", human);
        foreach (var list in new[] { "HumanGoods", "BallGoods" })
            foreach (var good in (System.Collections.IList)Blank.Get(content.CoolShopGoods, list))
                Blank.Set(good, "SkinPrefab", list == "BallGoods" ? ball.gameObject : human.gameObject);

        var kicker = Blank.Prefab<PlayerAnimation>("Kicker", k =>
        {
            k.gameObject.AddComponent<Player>();
            Blank.Set(k, "moveTime", 0.5f);
            Blank.Set(k, "zOffset", -1.5f);
            Blank.Set(k, "playerMoveAnimationCurve", Line);
            Blank.Set(k, "curveScale", 1f);
        });

        // --- camera, input ---------------------------------------------------------------------
        Blank.Make<Camera>("Main Camera", null, cam =>
        {
            cam.gameObject.tag = "MainCamera";
            var f = cam.gameObject.AddComponent<CameraFollower>();
            f.offset = f.bonusLevelOffset = f.usualSequenceChallengeOffset = new Vector3(0, 4, -8);
            f.newLevelDuration = 1f;
            f.newLevelCurve = Line;
            f.newLevelAnglesCurve = Line;
        });
        Blank.Make<EventSystem>("EventSystem");

        // --- level: aim, drag area, level, generator, level manager ----------------------------
        var aim = Blank.Make<Aim>("Aim");
        var ui = Blank.Make<Canvas>("UI", null, c => c.gameObject.AddComponent<CanvasScaler>());
        Blank.Make<BezieControll>("DragArea", ui.transform, b =>
        {
            b.gameObject.AddComponent<Image>();
            Blank.Set(b, "bezieCurve", b.gameObject.AddComponent<UsualBezieCurve>());
            Blank.Set(b, "bonusLevelBezieCurve", b.gameObject.AddComponent<BonusLevelBezieCurve>());
            Blank.Set(b, "usualSequenceChallengeCurve", b.gameObject.AddComponent<UsualSequenceChallengeCurve>());
            Blank.Set(b, "maxXOffset", 10f);
            Blank.Set(b, "maxYOffset", 6f);
            Blank.Set(b, "minOffset", 0.5f);
        });

        var level = Blank.Make<Level>("Level", null, l =>
        {
            Blank.Set(l, "playerAnimationPrefab", kicker);
            Blank.Set(l, "aim", aim);
            Blank.Set(l, "levelCoinsReward", 20);
            Blank.Set(l, "specialLevelCoinsReward", 50);
            Blank.Set(l, "delayForNexStage", 1f);
            Blank.Set(l, "minYPosition", -5f);
            Blank.Set(l, "minXPosition", -30f);
            Blank.Set(l, "maxXPosition", 30f);
        });
        var generator = Blank.Make<Generator>("Generator", null, Generate);
        Blank.Make<LevelManager>("LevelManager", null, m =>
        {
            Blank.Set(m, "level", level);
            Blank.Set(m, "generator", generator);
            Blank.Set(m, "content", content);
            Blank.Set(m, "gameKeyPrefab", Blank.Prefab<GameKey>("GameKey", k => k.gameObject.AddComponent<SphereCollider>().isTrigger = true));
            Blank.Set(m, "minLevelsForGift", 5);
            Blank.Set(m, "minLevelsBetweenHumanPopup", 5);
            Blank.Set(m, "levelForDailyReward", 15);
        });

        // --- UI: screens, bars, popups ----------------------------------------------------------
        var screens = Blank.Go("Screens", ui.transform);
        var popups = Blank.Go("Popups", ui.transform);
        var screenPrefabs = new List<BaseScreen>();
        foreach (ScreenType type in Enum.GetValues(typeof(ScreenType)))
        {
            var kind = Kinds(typeof(BaseScreen)).FirstOrDefault(t => t.Name == type + "Screen" || t.Name == type + "Window");
            if (kind == null) continue;
            var s = (BaseScreen)Blank.Make(kind, kind.Name, Blank.Prefabs, c => SetKind(c, typeof(ScreenType), type));
            screenPrefabs.Add(s);
        }
        Blank.Make<UiManager>("UiManager", ui.transform, u =>
        {
            Blank.Set(u, "allScreensPrefabs", screenPrefabs);
            Blank.Set(u, "screenTransform", screens.transform);
            Blank.Set(u, "stageBarTransform", Blank.Go("StageBar", ui.transform).transform);
            Blank.Set(u, "keyBarTransform", Blank.Go("KeyBar", ui.transform).transform);
            Blank.Set(u, "coinBarTransform", Blank.Go("CoinBar", ui.transform).transform);
            Blank.Set(u, "needShowCoinsScreenTypes", new List<ScreenType> { ScreenType.Menu, ScreenType.End, ScreenType.Shop });
            Blank.Set(u, "timeToShowDead", 1f);
            Blank.Set(u, "timeToShowEnd", 1f);
            Blank.Set(u, "skipLevelScaleSize", 1.2f);
            Blank.Set(u, "levelsCountForSkipButtonSize", 3);
            Blank.Set(u, "ipadReferenceResolution", new Vector2(1536, 2048));
            Blank.Set(u, "scaler", ui.GetComponent<CanvasScaler>());
            var bar = Blank.Prefab<UsualLevelBar>("UsualLevelBar", b => Blank.Set(b, "distanceBetweenStages", 60f));
            var bars = typeof(UiManager).GetNestedType("LevelStageBarInfo", System.Reflection.BindingFlags.NonPublic);
            var barInfos = new List<object>();
            foreach (LevelType lt in Enum.GetValues(typeof(LevelType)))
            {
                var info = Activator.CreateInstance(bars);
                Blank.Set(info, "levelType", lt);
                Blank.Set(info, "stageBarPrefab", bar);
                barInfos.Add(info);
            }
            Blank.Set(u, "levelStageBarInfos", barInfos);
        });
        // The cross-promo views wait hidden until the UiManager shows them.
        foreach (var view in ui.GetComponentsInChildren<Dratenex.CrossPromo.CrossPromoView>()) view.gameObject.SetActive(false);
        var popupList = new List<BasePopup>();
        foreach (PopupType type in Enum.GetValues(typeof(PopupType)))
        {
            var kind = Kinds(typeof(BasePopup)).FirstOrDefault(t => t.Name == type + "Popup") ?? typeof(BasePopup);
            var p = (BasePopup)Blank.Make(kind, type + "Popup", popups.transform, c => SetKind(c, typeof(PopupType), type), false);
            popupList.Add(p);
        }
        Blank.Make<PopupManager>("PopupManager", null, p =>
        {
            Blank.Set(p, "allPopupsPrefabs", popupList);
            Blank.Set(p, "popupTransform", popups.transform);
        });

        // --- services: ads, purchases, analytics, sound, haptics, missions, shop, pools ... -------
        foreach (var name in new[] { "AdvertisingManager", "AdsChecker", "AnalyticsManager", "StatisticsManager", "SoundManger", "Taptics",
                     "Common.NotificationManager", "Shop.ShopInstaller", "ShopContainer", "UiTutorialHandler", "Common.PoolManager", "AnnouncerController", "BackgroundSuspender" })
        {
            var kind = Game.FirstOrDefault(t => t.FullName == name);
            if (kind == null) Debug.LogWarning("host: no component " + name); else Blank.Make(kind, kind.Name);
        }
        Blank.Make<IAPManager>("IAPManager", null, m => Blank.Set(m, "productInfos", new List<ProductInfo>
        {
            new ProductInfo { iapType = IAPType.NoADS, productType = UnityEngine.Purchasing.ProductType.NonConsumable, androidId = "noads", iosId = "noads" },
            new ProductInfo { iapType = IAPType.NoADSOffer, productType = UnityEngine.Purchasing.ProductType.NonConsumable, androidId = "noads_offer", iosId = "noads_offer" },
        }));
        Blank.Make<MissionManager>("MissionManager", null, m =>
        {
            Blank.Set(m, "baseMissionsPrefabs", Kinds(typeof(BaseMission)).Select(k => (BaseMission)Blank.Make(k, k.Name, Blank.Prefabs, c =>
                SetKind(c, typeof(MissionType), Enum.GetValues(typeof(MissionType)).Cast<MissionType>().LastOrDefault(v => k.Name.StartsWith(v.ToString()))))).ToList());
            Blank.Set(m, "beginCustomDateForSpecialPrize", new CustomDate { year = 2020, month = 1, day = 1 });
            Blank.Set(m, "endCustomDateForSpecialPrize", new CustomDate { year = 2020, month = 1, day = 2 });
            Blank.Set(m, "missionCountForGift", 3);
            Blank.Set(m, "minLevelsForMissions", 3);
        });
    }

    /// <summary>The Generator's stage lists (Resources/Generator.json, JsonUtility over its
    /// serialized fields), and a stage prefab for every path they name.</summary>
    static void Generate(Generator g)
    {
        var json = Resources.Load<TextAsset>("Generator");
        if (json != null) JsonUtility.FromJsonOverwrite(json.text, g);
        Blank.Set(g, "fieldTribunePrefab", Blank.Go("Tribune", Blank.Prefabs));
        Blank.Set(g, "lastFieldTribunePrefab", Blank.Go("LastTribune", Blank.Prefabs));
        foreach (var group in (System.Collections.IList)Blank.Get(g, "pregeneratedStages"))
        {
            var paths = (List<string>)Blank.Get(group, "levelPaths");
            Blank.Set(group, "levels", paths.Select(StagePrefab).ToList());
        }
        foreach (var c in (System.Collections.IList)Blank.Get(g, "challengeStages"))
            StagePrefab((string)Blank.Get(c, "path"));
    }

    static readonly Dictionary<string, Stage> stages = new Dictionary<string, Stage>();

    /// <summary>A stage prefab at a path "Stages/&lt;Stage class&gt;/&lt;n&gt;": the class's component on the
    /// root (its values from Resources/&lt;path&gt;.json) and, under "MainStage", a 12 x 30 field
    /// (plane), the ball spot at its start, a goal (trigger) at its far end and a coin on the way;
    /// a list of targets or humans the class holds gets two blank ones, on the goal line.</summary>
    static Stage StagePrefab(string path)
    {
        if (stages.TryGetValue(path, out var done)) return done;
        var data = Resources.Load<TextAsset>(path);
        var kind = Kinds(typeof(Stage)).FirstOrDefault(t => t.Name == Path.GetFileName(Path.GetDirectoryName(path))) ?? typeof(Stage);
        var stage = (Stage)Blank.Make(kind, path.Replace('/', '_'), Blank.Prefabs, c =>
        {
            var s = (Stage)c;
            var field = Blank.Go("Field", Blank.Go("MainStage", s.transform).transform, typeof(MeshRenderer));
            field.transform.localScale = new Vector3(12, 0.1f, 30);
            field.transform.localPosition = new Vector3(0, 0, 15);
            var spot = Blank.Go("BallSpot", s.transform);
            spot.transform.localPosition = new Vector3(0, 0, 2);
            var goal = Trigger<FootballGoal>("Goal", s.transform, new Vector3(0, 1.5f, 27), new Vector3(6, 3, 1));
            var coin = Trigger<Coin>("Coin", s.transform, new Vector3(0, 1, 14), Vector3.one);
            Blank.Set(s, "planeRenderer", field.GetComponent<MeshRenderer>());
            Blank.Set(s, "ballPositionTransform", spot.transform);
            Blank.Set(s, "footballGoals", new List<FootballGoal> { goal });
            Blank.Set(s, "coins", new List<Coin> { coin });
            foreach (var f in kind.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.DeclaredOnly))
                if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>) && typeof(Component).IsAssignableFrom(f.FieldType.GetGenericArguments()[0]) && !f.FieldType.GetGenericArguments()[0].IsAbstract)
                    Blank.Set(s, f.Name, new[] { -2f, 2f }.Select(x => Trigger(f.FieldType.GetGenericArguments()[0], f.Name, s.transform, new Vector3(x, 1, 25), Vector3.one)).ToList());
            if (data != null) JsonUtility.FromJsonOverwrite(data.text, s);
        });
        stages[path] = stage;
        Resources.Add(path, stage);
        return stage;
    }

    static T Trigger<T>(string name, Transform parent, Vector3 at, Vector3 size) where T : Component => (T)Trigger(typeof(T), name, parent, at, size);

    static Component Trigger(Type type, string name, Transform parent, Vector3 at, Vector3 size)
    {
        var go = Blank.Go(name, parent);
        go.transform.localPosition = at;
        var box = go.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = size;
        return go.AddComponent(type);
    }
}
