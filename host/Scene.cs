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
            foreach (var f in t.GetFields(All))
                if (f.FieldType == fieldType) { f.SetValue(o, value); return; }
    }

    public static void Build()
    {
        var content = Asset<Conten>();

        // --- prefabs -----------------------------------------------------------------------
        // Each skin good carries its own blank ball or hero prefab, named after the good.
        Set(content, "testBallPrefab", BallPrefab("Ball"));
        Set(content, "humanTestInfo", HumanPrefab("Human"));
        foreach (var good in content.CoolShopGoods.Goods)
            good.SkinPrefab = good.InventoryType == Profile.InventoryType.Ball ? BallPrefab(good.Name + "Ball").gameObject : HumanPrefab(good.Name).gameObject;

        var kicker = Prefab<PlayerAnimation>("Kicker", k =>
        {
            k.gameObject.AddComponent<Player>();
            Set(k, "moveTime", 0.5f);
            Set(k, "zOffset", -1.5f);
            Set(k, "playerMoveAnimationCurve", Line);
            Set(k, "curveScale", 1f);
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
        Make<EventSystem>("EventSystem");

        // --- level: aim, drag area, level, generator, level manager ----------------------------
        // The drag target: a full-screen image on the UI canvas with BezieControll and the three
        // kick curves it switches between. Curve end points lie on the goal line: BezieControll
        // puts them 100 short of StablePosition1.
        var aim = Make<Aim>("Aim");
        var ui = Make<Canvas>("UI", null, c => c.gameObject.AddComponent<CanvasScaler>(), true);
        Make<BezieControll>("DragArea", ui.transform, b =>
        {
            b.gameObject.AddComponent<Image>();
            foreach (var (field, kind) in new[] { ("bezieCurve", typeof(UsualBezieCurve)), ("bonusLevelBezieCurve", typeof(BonusLevelBezieCurve)), ("usualSequenceChallengeCurve", typeof(UsualSequenceChallengeCurve)) })
            {
                var curve = b.gameObject.AddComponent(kind);
                Fill(curve);
                ((Transform)Get(curve, "stablePosition1")).localPosition = new Vector3(0, 1.5f, 127);
                Set(b, field, curve);
            }
            Set(b, "maxXOffset", 10f);
            Set(b, "maxYOffset", 6f);
            Set(b, "minOffset", 0.5f);
        });

        var level = Make<Level>("Level", null, l =>
        {
            Set(l, "playerAnimationPrefab", kicker);
            Set(l, "aim", aim);
            Set(l, "levelCoinsReward", 20);
            Set(l, "specialLevelCoinsReward", 50);
            Set(l, "delayForNexStage", 1f);
            Set(l, "minYPosition", -5f);
            Set(l, "minXPosition", -30f);
            Set(l, "maxXPosition", 30f);
        });
        var generator = Make<Generator>("Generator", null, Generate);
        Make<LevelManager>("LevelManager", null, m =>
        {
            Set(m, "level", level);
            Set(m, "generator", generator);
            Set(m, "content", content);
            Set(m, "gameKeyPrefab", Prefab<GameKey>("GameKey", k => k.gameObject.AddComponent<SphereCollider>().isTrigger = true));
            Set(m, "minLevelsForGift", 5);
            Set(m, "minLevelsBetweenHumanPopup", 5);
            Set(m, "levelForDailyReward", 15);
        });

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
                if (!(c is Ui.Screens.Shop.ShopWindow)) return;
                // The shop: one colour per category page (Home first), the category order.
                Set(c, "categoryPriority", Enum.GetValues(typeof(Shop.CoolShop.CoolShopCategory)).Cast<Shop.CoolShop.CoolShopCategory>().ToList());
                Set(c, "CategoryColor", new List<Color> { Color.white, Color.yellow, Color.green, Color.blue, Color.red });
                Set(c, "enabledButtonColor", Color.white);
                Set(c, "disabledButtonColor", Color.gray);
                Set(c, "RevealAnimationCurve", Line);
                Set(c, "DisappearAnimationCurve", Line);
            });
            screenPrefabs.Add(s);
        }
        Make<UiManager>("UiManager", ui.transform, u =>
        {
            Set(u, "allScreensPrefabs", screenPrefabs);
            Set(u, "screenTransform", screens.transform);
            Set(u, "stageBarTransform", Go("StageBar", ui.transform).transform);
            Set(u, "keyBarTransform", Go("KeyBar", ui.transform).transform);
            Set(u, "coinBarTransform", Go("CoinBar", ui.transform).transform);
            Set(u, "needShowCoinsScreenTypes", new List<ScreenType> { ScreenType.Menu, ScreenType.End, ScreenType.Shop });
            Set(u, "timeToShowDead", 1f);
            Set(u, "timeToShowEnd", 1f);
            Set(u, "skipLevelScaleSize", 1.2f);
            Set(u, "levelsCountForSkipButtonSize", 3);
            Set(u, "ipadReferenceResolution", new Vector2(1536, 2048));
            Set(u, "scaler", ui.GetComponent<CanvasScaler>());
            var bar = Prefab<UsualLevelBar>("UsualLevelBar", b => Set(b, "distanceBetweenStages", 60f), true);
            var bars = typeof(UiManager).GetNestedType("LevelStageBarInfo", All);
            var barInfos = new List<object>();
            foreach (LevelType lt in Enum.GetValues(typeof(LevelType)))
            {
                var info = Activator.CreateInstance(bars);
                Set(info, "levelType", lt);
                Set(info, "stageBarPrefab", bar);
                barInfos.Add(info);
            }
            Set(u, "levelStageBarInfos", barInfos);
        });
        // The cross-promo views wait hidden until the UiManager shows them.
        foreach (var view in ui.GetComponentsInChildren<Dratenex.CrossPromo.CrossPromoView>()) view.gameObject.SetActive(false);
        var popupList = new List<BasePopup>();
        foreach (PopupType type in Enum.GetValues(typeof(PopupType)))
        {
            var kind = Kinds(typeof(BasePopup)).FirstOrDefault(t => t.Name == type + "Popup") ?? typeof(BasePopup);
            var p = (BasePopup)Make(kind, type + "Popup", popups.transform, c => SetKind(c, typeof(PopupType), type), false);
            popupList.Add(p);
        }
        Make<PopupManager>("PopupManager", null, p =>
        {
            Set(p, "allPopupsPrefabs", popupList);
            Set(p, "popupTransform", popups.transform);
        });

        // --- services: ads, purchases, analytics, sound, haptics, missions, shop, pools ... -------
        foreach (var name in new[] { "AdvertisingManager", "AdsChecker", "AnalyticsManager", "StatisticsManager", "SoundManger", "Taptics",
                     "Common.NotificationManager", "Shop.ShopInstaller", "ShopContainer", "UiTutorialHandler", "Common.PoolManager", "AnnouncerController", "BackgroundSuspender" })
        {
            var kind = Game.FirstOrDefault(t => t.FullName == name);
            if (kind == null) Debug.LogWarning("host: no component " + name); else Make(kind, kind.Name);
        }
        Make<IAPManager>("IAPManager", null, m => Set(m, "productInfos", new[] { IAPType.NoADS, IAPType.NoADSOffer }.Select(t => new ProductInfo
            { iapType = t, productType = UnityEngine.Purchasing.ProductType.NonConsumable, androidId = t.ToString().ToLower(), iosId = t.ToString().ToLower() }).ToList()));
        Make<MissionManager>("MissionManager", null, m =>
        {
            Set(m, "baseMissionsPrefabs", Kinds(typeof(BaseMission)).Select(k => (BaseMission)Make(k, k.Name, Prefabs, c =>
                SetKind(c, typeof(MissionType), Enum.GetValues(typeof(MissionType)).Cast<MissionType>().LastOrDefault(v => k.Name.StartsWith(v.ToString()))))).ToList());
            Set(m, "beginCustomDateForSpecialPrize", new CustomDate { year = 2020, month = 1, day = 1 });
            Set(m, "endCustomDateForSpecialPrize", new CustomDate { year = 2020, month = 1, day = 2 });
            Set(m, "missionCountForGift", 3);
            Set(m, "minLevelsForMissions", 3);
        });
    }

    static HumanInfo HumanPrefab(string name) => Prefab<HumanInfo>(name, h => h.gameObject.AddComponent<Animator>());

    /// <summary>A ball: tag "Ball", layer 8, a kinematic body and a sphere, its flight numbers.</summary>
    static Ball BallPrefab(string name) => Prefab<Ball>(name, b =>
    {
        b.gameObject.tag = "Ball";
        b.gameObject.layer = 8;
        var body = b.gameObject.AddComponent<Rigidbody>();
        body.useGravity = false;
        var sphere = b.gameObject.AddComponent<SphereCollider>();
        sphere.radius = 0.25f;
        var physics = b.GetComponent<BallPhysics>() ?? b.gameObject.AddComponent<BallPhysics>();
        Set(physics, "mainRigidbody", body);
        Set(physics, "sphereCollider", sphere);
        Set(physics, "speed", 20f);
        Set(physics, "speedCoefficient", 1f);
        Set(physics, "bezieLayer", 1);
        Set(physics, "movingAnimationCurve", Line);
        Set(physics, "yOffsetCurve", AnimationCurve.Constant(0, 1, 0));
        Set(b, "minStagesForFireTrail", 3);
    });

    /// <summary>The Generator's stage lists (Resources/Generator.json, JsonUtility over its
    /// serialized fields), and a stage prefab for every path they name.</summary>
    static void Generate(Generator g)
    {
        var json = Resources.Load<TextAsset>("Generator");
        if (json != null) JsonUtility.FromJsonOverwrite(json.text, g);
        Set(g, "fieldTribunePrefab", Go("Tribune", Prefabs));
        Set(g, "lastFieldTribunePrefab", Go("LastTribune", Prefabs));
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
    /// from Resources/&lt;path&gt;.json; a 12 x 30 field, the ball spot at its start, a goal (trigger)
    /// at its far end, a coin on the way; a list of humans or targets the class holds gets two.</summary>
    static Stage StagePrefab(string path)
    {
        if (stages.TryGetValue(path, out var done)) return done;
        var data = Resources.Load<TextAsset>(path);
        var kind = Kinds(typeof(Stage)).FirstOrDefault(t => t.Name == Path.GetFileName(Path.GetDirectoryName(path))) ?? typeof(Stage);
        var stage = (Stage)Make(kind, path.Replace('/', '_'), Prefabs, c =>
        {
            var field = Go("Field", c.transform, typeof(MeshRenderer));
            field.transform.localScale = new Vector3(12, 0.1f, 30);
            field.transform.localPosition = new Vector3(0, 0, 15);
            var spot = Go("BallSpot", c.transform);
            spot.transform.localPosition = new Vector3(0, 0, 2);
            Set(c, "planeRenderer", field.GetComponent<MeshRenderer>());
            Set(c, "ballPositionTransform", spot.transform);
            Set(c, "footballGoals", new[] { Trigger(typeof(FootballGoal), "Goal", c.transform, new Vector3(0, 1.5f, 27), new Vector3(6, 3, 1)) });
            Set(c, "coins", new[] { Trigger(typeof(Coin), "Coin", c.transform, new Vector3(0, 1, 14), Vector3.one) });
            foreach (var f in kind.GetFields(All))
                if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>) && typeof(Component).IsAssignableFrom(f.FieldType.GetGenericArguments()[0]) && !f.FieldType.GetGenericArguments()[0].IsAbstract)
                    Set(c, f.Name, new[] { -2f, 2f }.Select(x => Trigger(f.FieldType.GetGenericArguments()[0], f.Name, c.transform, new Vector3(x, 1, 25), Vector3.one)).ToList());
            if (data != null) JsonUtility.FromJsonOverwrite(data.text, c);
        });
        stages[path] = stage;
        Resources.Add(path, stage);
        return stage;
    }

    static Component Trigger(Type type, string name, Transform parent, Vector3 at, Vector3 size)
    {
        var go = Go(name, parent);
        go.transform.localPosition = at;
        var box = go.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = size;
        return go.AddComponent(type);
    }
}
