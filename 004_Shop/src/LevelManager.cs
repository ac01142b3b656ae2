/*
 * Keeps one scene-wide LevelManager that builds levels through the generator, hands the stages to
 * the Level object, and moves the player between the level and the map. Awake restores the saved
 * level number from PlayerPrefs and any LevelSaver data. Start subscribes to the UI, map, ball and
 * popup events and, in a game scene, builds the first level. When the Level reports completion,
 * Level_OnLevelComplete updates counters, analytics and ads, then either advances the saved level
 * number itself or routes through ClaimReward. ClaimReward tries the key, buy-human, gift and
 * offer popups in turn, each with a callback that re-enters it, and rebuilds the level only once
 * none shows. LastCompletedChallenge, several PlayerPrefs keys and the gift and human-popup
 * counters are the state these paths share.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Assets.Code.Core;
using DG.Tweening;
using Gameplay.Saving;
using Prinomex;
using RALMEVIA.Advertising;
using RALMEVIA.Analytics;
using RALMEVIA.Core;
using Shop;
using ShootasPackage.Scripts.Shop;
using Shop.CoolShop;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public partial class LevelManager : MonoBehaviour {
    /// <summary>
    /// Raised by BuildLevel with the stage list just laid out. In a game scene, Start subscribes
    /// every generator stage's SubscribeOnEvent to it.
    /// </summary>
    public static event System.Action<List<Stage>> OnLevelCreated;
    /// <summary>
    /// Raised from Level_OnLevelComplete with the finished level's type, after the local counters
    /// move but before analytics, ads and the saved level number are updated.
    /// </summary>
    public static event System.Action<LevelType> OnLevelCompleted;
    /// <summary>
    /// Invoked just before a level is torn down in OpenMap, ReloadLevel and ClaimReward.
    /// MapOnMapDestroyed and GameScreenOnChallengeClose set it to null, which drops every
    /// subscriber at once.
    /// </summary>
    public static event Action OnLevelDestroyed;

    /// <summary>
    /// Reading and writing try counts both build their keys from this prefix.
    /// </summary>
    public const string HUMAN_BUY_TRY_COUNT_PREFIX = "human_buy_try_count_";

    public static LevelManager Instance => instance;
    public static LevelManager Get => instance;
    /// <summary>
    /// These events forward add and remove straight to Level's static events, so Level holds the
    /// subscribers, not this class.
    /// </summary>
    public static event Action OnLevelStart { add => Level.OnGameStart += value; remove => Level.OnGameStart -= value; }
    public static event Action OnLevelLosed { add => Level.OnLevelLosed += value; remove => Level.OnLevelLosed -= value; }
    public static event Action OnAimingStopped { add => Level.OnMenuAimingStopped += value; remove => Level.OnMenuAimingStopped -= value; }
    public Level CurrentLevel => level;
    public Stage CurrentStage => level ? level.CurrentStage : null;
    /// <summary>
    /// The level being played, counted from 0.
    /// </summary>
    public int RankedLevelIndex => LastCompletedChallenge - 1;
    /// <summary>
    /// Searches the scene on every read, and the result is not cached.
    /// </summary>
    public MapGenerator MapGenerator => FindObjectOfType<MapGenerator>();
    public GameKey GameKeyPrefab => gameKeyPrefab;
    public Ball Ball => ball;
    public int CurrentStageNumber => level ? level.CurrentStageNumber : 0;
    public int CurrentStagesCount => level ? level.StagesCount : 0;
    public StageType CurrentStagesType => level ? level.StagesType : StageType.Simple;
    public Conten Content => content;
    public ChallengeType CurrentChallengeType => currentChallengeType;
    public LevelType CurrentLevelType => currentLevelType;
    public bool IsRebornedLevel => isRebornedLevel;
    public bool IsSpecialLevel { get; private set; }
    public bool IsMap => isMap;

    /// <summary>
    /// Holds the 1-based number of the level being played. Awake reads it with a default of 1, and
    /// a won level increments it and writes it back to PlayerPrefs.
    /// </summary>
    public int LastCompletedChallenge { get; private set; }

    private int HumanPopupDisplayCount {
        get => PlayerPrefs.GetInt ("HumanPopupDisplayCount");
        set => PlayerPrefs.SetInt ("HumanPopupDisplayCount", value);
    }

    /// <summary>
    /// Set by the first Awake. Any later LevelManager destroys its own GameObject, so Instance and
    /// Get keep returning the first one.
    /// </summary>
    private static LevelManager instance;

    [SerializeField] private GameObject usualLightPrefab;
    [SerializeField] private GameObject halloweenLightPrefab;
    [SerializeField] private Level level;
    [SerializeField] private Generator generator;
    [SerializeField] private Conten content;
    [SerializeField] private GameKey gameKeyPrefab;
    /// <summary>
    /// Number of completions since the last gift that TryShowGiftPopup needs before it asks the
    /// prize system at all.
    /// </summary>
    [SerializeField] private int minLevelsForGift;
    [SerializeField] private int minLevelsBetweenHumanPopup;
    [SerializeField] private int minSessionCountForOffer;
    [SerializeField] private int minLevelCountOnThisSessionForOffer;
    [SerializeField] private int minLevelForOffer;
    [SerializeField] private int minHoursForOffer;
    /// <summary>
    /// This is only a default; RemoteConfigManager_OnInitialized overwrites it with the remote
    /// value. Won levels whose generator index is below it end without popups, and lost levels
    /// below it get an interstitial in ClaimReward.
    /// </summary>
    [SerializeField] private int levelForDailyReward = 15;

    private GameObject currentLight;
    private IShop coolShop;

    private List<Stage> stages;
    private int currentStageNumber;
    private int currentStagesCount;

    /// <summary>
    /// Counts completed levels since the last gift. A shown gift popup and a reborn both reset it
    /// to 0.
    /// </summary>
    private int levelsCountForPrize;
    private int defaultLevelForRateUs;
    private bool isNeedShowRateUs;

    private Ball ball;
    /// <summary>
    /// Counts down on each completed level and each reborn. The buy-human popup is only considered
    /// at 0 or below, and opening it resets the count to minLevelsBetweenHumanPopup.
    /// </summary>
    private int leftLevelsCountForHumanPopup;
    private ChallengeType currentChallengeType = ChallengeType.MainGame;
    private LevelType currentLevelType = LevelType.Game;
    /// <summary>
    /// Copied from the generator on each restart. While it is set, a completed normal level stops
    /// in Level_OnLevelComplete before the ads and the level advance.
    /// </summary>
    private bool isRebornedLevel;
    private bool isMap;
    private Camera mainCamera;
    private bool wasFirstLaunchPromoted;

    private void Awake()
    {
        // Only the first instance subscribes to IAP and loads level data; a duplicate is
        // destroyed.
        if (instance == null)
        {
            instance = this;

            IAPManager.OnIAPPurchaseCompleted += IapManager_OnIapPurchaseCompleted;
            
            CoreApplication.SceneSwitcher.LoadingStepLog ("**LevelManager Start**", "");
            CoreApplication.SceneSwitcher.LoadingStepLog ( "TryLoadLevelData", "LevelStart");

            // The default of 1 makes a first launch start at level 1. The LevelSaver data loaded
            // next may replace it.
            LastCompletedChallenge = PlayerPrefs.GetInt ("LastCompletedChallenge", 1);

            LevelSaveData loadedData = LevelSaver.LoadData(LastCompletedChallenge);
            CoreApplication.SceneSwitcher.LoadingStepLog("", $"challenge: {LastCompletedChallenge};");
            LevelsReadLoadedData(loadedData);

            coolShop = CoolShopManager.Instance.Shop;
            
            CoreApplication.SceneSwitcher.LoadingStepLog ("", "");
            CoreApplication.SceneSwitcher.LoadingStepLog ( "TryLoadLevelData", "LevelEnd");

            // The remote daily-reward level is applied at once if remote config is ready,
            // otherwise when it raises OnInitialized. With no manager, the serialized default
            // stays.
            if (FirebaseInitializer.RCManager != null && FirebaseInitializer.RCManager.IsInitialized)
            {
                RemoteConfigManager_OnInitialized();
            }
            else if(FirebaseInitializer.RCManager != null)
            {
                FirebaseInitializer.RCManager.OnInitialized += RemoteConfigManager_OnInitialized;
            }
        }
        else
        {
            Destroy(gameObject);
        }
    }
    
    private void IapManager_OnIapPurchaseCompleted(IAPType type, bool success)
    {
        // Only a successful NoADS purchase changes anything; other IAP types and failed purchases
        // are ignored.
        if (type == IAPType.NoADS && success)
        {
            GameManager.NativeAdsEnabled = false;
        }
    }

    private void ChallengeWelcomePopapOnChallengeStart()
    {
        // During a rebirth the handler stays subscribed and does nothing.
        if (currentChallengeType == ChallengeType.Rebirth)
        {
            return;
        }
        
        // Removing itself makes the handler fire once per subscription; ClaimReward adds it back
        // after a win.
        ChallengeWelcomePopup.OnChallengeStart -= ChallengeWelcomePopapOnChallengeStart;
        
        // The delay runs on DOTween, so a DOTween.Clear before it fires drops the pending level
        // build.
        DG.Tweening.DOVirtual.DelayedCall(0.2f, () =>
        {
            CreateNewLevel();
        });
    }
    
    private void RemoteConfigManager_OnInitialized()
    {
        if (FirebaseInitializer.RCManager != null)
        {
            // Unsubscribing first makes the handler run once, whether Awake called it directly or
            // it came through the event.
            FirebaseInitializer.RCManager.OnInitialized -= RemoteConfigManager_OnInitialized;
        }
        if (FirebaseInitializer.RCManager == null)
            return;
        levelForDailyReward = FirebaseInitializer.RCManager.LevelForDailyReward;
        
    }

    private void OnDestroy()
    {
        IAPManager.OnIAPPurchaseCompleted -= IapManager_OnIapPurchaseCompleted;
        Level.OnBallCreated -= LevelOnBallCreated;
        // Kills every DOTween tween, including a pending delayed level build.
        DOTween.Clear();
        // These game-scene handlers are removed only while isMap is false; the unsubscriptions
        // after the block run in both cases.
        if (!IsMap)
        {
            Ball.OnEggCaught  -= GameScreenOnChallengeClose;
            Player.OnPlayerDied  -= GameScreenOnChallengeClose;
            Ball.OnBallFinished  -= GameScreenOnChallengeClose;
            level.OnLevelComplete  -= Level_OnLevelComplete;
            TweenPath.OnEggAbductionStart  -= GameScreenOnChallengeClose;
            ChallengeWelcomePopup.OnChallengeStart  -= ChallengeWelcomePopapOnChallengeStart;
        }
        DebugScreen.OnSetLevel -= DebugScreenOnSetLevel;
        DebugScreen.OnAddKey -= DebugScreenOnAddKey;
        GameScreen.OnChallengeClose -= GameScreenOnChallengeClose;
        Map.OnMapDestroyed -= MapOnMapDestroyed;
        Level.OnBallOutOfBorder -= LevelOnBallOutOfBorder;
        EndScreen.OnNextLevel -= EndScreenOnNextLevel;
        UiManager.OnSkip -= UiManagerOnSkip;
    }

    private void MapOnMapDestroyed()
    {
        Map.OnMapDestroyed -= MapOnMapDestroyed;
        // Clears all subscribers of the event, not only this class's.
        OnLevelDestroyed = null;
    }

    private void GameScreenOnChallengeClose()
    {
        // Unsubscribes itself and the map-destroyed handler, loads the map scene, then tears the
        // level down in OpenMap. LoadLevel adds both handlers back when the player returns.
        GameScreen.OnChallengeClose -= GameScreenOnChallengeClose;
        Map.OnMapDestroyed -= MapOnMapDestroyed;

        SceneManager.Instance.LoadScene(
            SceneManager.Instance.SceneMap);
        OpenMap();
        OnLevelDestroyed = null;
    }

    /// <summary>
    /// The map scene in place of the level: the level goes (with the stages the map generation
    /// lays out), the map shows the levels around the current one.
    /// </summary>
    private void OpenMap()
    {
        isMap = true;
        // The level's own cleanup (its stage bar) runs before it goes, as on a reload.
        OnLevelDestroyed?.Invoke();
        level.DestroyCurrentLevel();
        // GetStagesForMap gives the stage types and a start index. The map also gets
        // LastCompletedChallenge minus that index; for example, level 12 with nextLevelIndex 10
        // passes 2.
        var stageTypes = generator.GetStagesForMap(LastCompletedChallenge, out int nextLevelIndex);
        // The generator is reset only after the map's stage types have been taken from it.
        generator.ResetGenerator();
        Map.GetInstance().GenerateMap(nextLevelIndex, stageTypes, LastCompletedChallenge - nextLevelIndex);
    }
    
    private void Start () {
        // The buy-hero popup is first offered after minLevelsBetweenHumanPopup completed levels.
        leftLevelsCountForHumanPopup = minLevelsBetweenHumanPopup;
        if (SceneManager.IsGameScene)
        {
            // Each stage is hooked to level creation and to player jumps before the first level is
            // built, so it receives that first OnLevelCreated.
            foreach (var stage in generator.GetAllStages())
            {
                LevelManager.OnLevelCreated += stage.SubscribeOnEvent;
                Player.OnPlayerJumpStart += stage.ObstacleInvoke;
            }
        }

        // Cleared before the level is built, so the tweens the level start begins survive.
        DOTween.Clear();
        // Registered before CreateNewLevel, so a ball created while the level is built is stored
        // in ball.
        Level.OnBallCreated += LevelOnBallCreated;

        // Outside a game scene no level is built here; LoadLevel builds it later.
        if (SceneManager.IsGameScene)
            CreateNewLevel();

        EndScreen.OnNextLevel += EndScreenOnNextLevel;
        UiManager.OnSkip += UiManagerOnSkip;
        DebugScreen.OnSetLevel += DebugScreenOnSetLevel;
        DebugScreen.OnAddKey += DebugScreenOnAddKey;
        GameScreen.OnChallengeClose += GameScreenOnChallengeClose;
        Map.OnMapDestroyed += MapOnMapDestroyed;
        Level.OnBallOutOfBorder += LevelOnBallOutOfBorder;
        ChallengeWelcomePopup.OnChallengeStart += ChallengeWelcomePopapOnChallengeStart;
    }

    /// <summary>
    /// A missed ball with coins to spare: the pay-to-retry offer opens; paying takes 200 coins.
    /// </summary>
    private void LevelOnBallOutOfBorder()
    {
        // The deduction is a negative AddCoins on the hard currency, and the same callback resets
        // IsSdogRemindLoseSeen on the current user.
        UIManager.Instance.ShowPeekShotScreen(UIManager.ScreenError, currentLevelType, () =>
        {
            CurrencyWalletModel.Instance.AddCoins(Currency.Hard, -200);
            ProfilesFacade.Instance.CurrentUser.IsSdogRemindLoseSeen = false;
        });
    }
 
    /// <summary>
    /// The generator builds the stages of the current level and the level object lays them out.
    /// </summary>
    private void CreateNewLevel () 
    {
        // The generator's pointer follows the saved level number, so a restarted game builds the
        // level it left.
        generator.SetLevel(LastCompletedChallenge);
        // Besides the stages, the generator reports the level type it chose. A null or empty
        // result makes the challenge builder below supply the stages instead.
        var newStages = generator.GenerateAndInstantiateLevel(LastCompletedChallenge, out LevelType generatedLevelType);
        // Inside the pregenerated groups the level is the one at the generator's pointer.
        if (newStages == null || newStages.Count == 0)
            newStages = generator.GenerateAndInstantiateChallenge();
        // A level of a bonus stage is a bonus level (its shots, its bar).
        currentLevelType = newStages.Exists(x => x.Type == StageType.Bonus) ? LevelType.Bonus : generatedLevelType;
        BuildLevel(newStages);
    }

    private void BuildLevel(List<Stage> newStages)
    {
        stages = newStages;
        // Removing before adding keeps repeated builds on the same Level from stacking duplicate
        // Level_OnLevelComplete calls.
        level.OnLevelComplete -= Level_OnLevelComplete;
        level.OnLevelComplete += Level_OnLevelComplete;
        level.SetNewStages(stages, currentLevelType);
        // Subscribers get the stages only after SetNewStages has laid them out on the Level.
        OnLevelCreated?.Invoke (stages);
    }

    /// <summary>
    /// Tears the running level down and builds the same level again.
    /// </summary>
    private void ReloadLevel()
    {
        OnLevelDestroyed?.Invoke();
        level.DestroyCurrentLevel();
        // The generator rebuilds the level it is on. An empty result falls back to a full
        // CreateNewLevel from LastCompletedChallenge.
        var newStages = generator.ReloadLevel(out LevelType reloadedLevelType);
        if (newStages.Count == 0)
        {
            CreateNewLevel();
            return;
        }
        // A reborn keeps LevelType.Reborn, set by DeadScreenOnReborn just before, instead of
        // taking the generator's type.
        if (currentLevelType != LevelType.Reborn)
            currentLevelType = reloadedLevelType;
        BuildLevel(newStages);
    }

    private void LevelsReadLoadedData(LevelSaveData loadedData)
    {
        // Nothing saved for this level: it starts from its first stage.
        if (loadedData == null)
            return;

        // When saved data exists, its level number replaces the one read from PlayerPrefs in
        // Awake.
        LastCompletedChallenge = loadedData.levelNumber;
    }

    /// <summary>
    /// Reloads the level the generator is on, with the challenge type reset to MainGame.
    /// </summary>
    public void RestartLevel() => DeadScreenOnRestart();

    /// <summary>
    /// Counts as a win with no skip, so the popup chain and a generator advance follow.
    /// </summary>
    public void MoveToNextLevel() => ClaimReward(false);

    /// <summary>
    /// The dead screen offers a reborn: the level to replay is prepared as on a reborn.
    /// </summary>
    public void CreateLevelsForDeadScreen() => DeadScreenOnReborn();

    /// <summary>
    /// Obstacles are built with their stages, so there is nothing to cache ahead.
    /// </summary>
    public void CacheObstacles(int levelsCount)
    {
    }

    /// <summary>
    /// From the map: the current level is built in this scene.
    /// </summary>
    public void LoadLevel()
    {
        // Cleared before the game scene loads; OnDestroy removes the game-scene handlers only
        // while it is false.
        isMap = false;
        SceneManager.Instance.LoadScene(SceneManager.Instance.SceneGame);
        // As in a game scene loaded anew, the challenge's close and the stage bars listen again.
        GameScreen.OnChallengeClose -= GameScreenOnChallengeClose;
        GameScreen.OnChallengeClose += GameScreenOnChallengeClose;
        Map.OnMapDestroyed -= MapOnMapDestroyed;
        Map.OnMapDestroyed += MapOnMapDestroyed;
        foreach (var stagesBar in FindObjectsOfType<StagesBar>())
        {
            // Unsubscribing before subscribing keeps a bar from ending up subscribed twice.
            stagesBar.UnsubscribeOnEvents();
            stagesBar.SubscribeOnEvents();
        }
        CreateNewLevel();
    }

    private bool TryShowLeaderboard()
    {
        // There is no leaderboard in this game.
        return false;
    }

    private void LevelOnBallCreated(Ball createdBall)
    {
        // Keeps the latest ball. TryShowKeyPopup and TryShowGiftPopup reach its GameScreenInstance
        // through Instance.Ball.
        ball = createdBall;
    }

    private void EndScreenOnNextLevel()
    {
    }

    private void UiManagerOnSkip()
    {
        // A skip counts as a win with isSkip set. No stats reward is claimed, and the missed-popup
        // event is sent instead of the rewarded-ad one.
        ClaimReward(true, true);
    }
    private void BuyHumanPopupOnSkip()
    {
        // Removing itself makes one popup's skip resume the flow only once, as a skipped win.
        BuyHumanPopup.OnSkip -= BuyHumanPopupOnSkip;
        ClaimReward(false, true);
    }
    

    private void DebugScreenOnSetLevel(int levelNumber)
    {
        // The value SetLevel returns becomes LastCompletedChallenge before the restart rebuilds
        // the level.
        LastCompletedChallenge = generator.SetLevel (levelNumber);
        DeadScreenOnRestart();
    }

    // The debug screen's add-key: one key more toward the chest.
    private void DebugScreenOnAddKey() => Profile.Inst.AddKeys(1);

    private void DeadScreenOnRestart()
    {
        // The reborn flag is read from the generator before the reload. The challenge type goes
        // back to MainGame, so the welcome popup's start handler works again after a rebirth.
        isRebornedLevel = generator.IsRebornedLevel;
        currentChallengeType = ChallengeType.MainGame;
        ReloadLevel ();
    }
    private void RestartScreenOnRestartNew()
    {
        // Same steps as DeadScreenOnRestart.
        isRebornedLevel = generator.IsRebornedLevel;
        currentChallengeType = ChallengeType.MainGame;
        ReloadLevel();
    }

    private void Level_OnStageCompleted(int index)
    {
    }

    private void DeadScreenOnReborn()
    {
        // Loads the save for the generator's reborn index, so LastCompletedChallenge may move to
        // that save's level number before the reload.
        LevelSaveData loadedData = LevelSaver.LoadData(generator.RebornLevelIndex);
        LevelsReadLoadedData(loadedData);
        currentChallengeType = ChallengeType.Rebirth;
        currentLevelType = LevelType.Reborn;
        // A reborn resets the gift counter and, like a completed level, counts one step toward the
        // buy-human popup.
        levelsCountForPrize = 0;
        leftLevelsCountForHumanPopup--;
        ReloadLevel();
        // UnpackAll runs after ReloadLevel, so it acts on the rebuilt stages.
        level.UnpackAll();

        GameManager.MissionController.CheckCountOfReborn();
    }

    private void Level_OnLevelComplete(LevelType levelType, int coinsCount)
    {
        // These counters move on every completion, reborn levels included, before any branch
        // below.
        levelsCountForPrize++;
        defaultLevelForRateUs++;
        leftLevelsCountForHumanPopup--;

        OnLevelCompleted?.Invoke(levelType);
        UiManager.Instance?.LevelCompleted(levelType, coinsCount);

        // The analytics name comes from the config of LastCompletedChallenge before any increment,
        // that is, the level just finished.
        FirebaseManager.Instance.SendAdjustLevelGoal(CLevelConfigConfig.GetLevelConfigById(LastCompletedChallenge).Name);

        // Challenge and chest levels leave here through ClaimReward. A chest level is passed with
        // isLose set, so the generator moves by LoseCurrentLevel rather than SelectNextLevel.
        if (levelType == LevelType.Challenge || levelType == LevelType.Chest)
        {
            if (levelType == LevelType.Challenge)
            {
                // A won challenge counts (the challenge progress) and finishes the queued challenge.
                StatisticsManager.Instance.UserProfileModel.UpdateWallet<Shop.Impl.ChallengeUnlockCurrency>(1);
                Shop.Impl.CrosspromoViewScreenModel.ChallengeManager.Finish(Planets.Challenges.ChallengeResults.Win);
                // Only a challenge advances and saves the level number here; a chest level keeps
                // it.
                LastCompletedChallenge++;
                PlayerPrefs.SetInt ("LastCompletedChallenge", LastCompletedChallenge);
            }
            ClaimReward(levelType == LevelType.Chest);
            return;
        }
        
        // A reborn level stops after the counters, events and goal report: no ads, no level
        // advance and no popups.
        if (IsRebornedLevel)
            return;
        
        PrinomexUnityPlaceKit.successReport(DifficultyLevel.Easy);
        
        // Advances and saves the level number, clears the LevelSaver data and notifies the
        // tournament and missions. Only when the map scene was loaded last does it report the
        // finished level to the social goals and start the rate-us and offer chain.
        void EndCurrentLevel()
        {
            SoundManger.Instance?.Play(GameSoundType.Crowd);
            LastCompletedChallenge++;

            // The increment came first, so minus one is the level just finished. For example,
            // finishing level 7 logs config 7 and saves 8.
            FirebaseManager.Instance.LogLvlFinishEvent (CLevelConfigConfig.GetLevelConfigById(LastCompletedChallenge - 1).LevelSerialNumerForFirebase);
            PlayerPrefs.SetInt ("LastCompletedChallenge", LastCompletedChallenge);
            LevelSaver.ClearData ();
            GameManager.TournamentManager.OnLevelCompleted();
            PrinomexUnityPlaceKit.successReport(DifficultyLevel.Medium);
            if (GameManager.MissionController != null)
            {
                GameManager.MissionController.TotalLevel = LastCompletedChallenge;
            }
            else
            {
                Debug.LogWarning("GameManager.MissionController == null");
            }
            
            
            Map mapScript = Map.GetInstance ();
            
            if (SceneManager.Instance.LastLoadedSceneName != SceneManager.Instance.SceneMap)
                return;

            SocialGoalSystem socialGoalSystem = SocialGoalSystem.GetInstance();
            socialGoalSystem.OnPlayerCompletedLevel(LastCompletedChallenge - 1);

            OnDailyPopupHandled();
        }
        
        // Same bookkeeping as EndCurrentLevel, without the map check, the social goal or the
        // popups.
        void EndCurrentLevelWithoutPopups()
        {
            SoundManger.Instance?.Play(GameSoundType.Crowd);
            LastCompletedChallenge++;

            FirebaseManager.Instance.LogLvlFinishEvent (CLevelConfigConfig.GetLevelConfigById(LastCompletedChallenge - 1).LevelSerialNumerForFirebase);
            PlayerPrefs.SetInt ("LastCompletedChallenge", LastCompletedChallenge);
            LevelSaver.ClearData ();
            GameManager.TournamentManager.OnLevelCompleted();
            PrinomexUnityPlaceKit.successReport(DifficultyLevel.Medium);
            if (GameManager.MissionController != null)
            {
                GameManager.MissionController.TotalLevel = LastCompletedChallenge;
            }
            else
            {
                Debug.LogWarning("GameManager.MissionController == null");
            }
        }

        // Read here before the value is overwritten below with the generator's current level
        // number.
        var lastChallengeForRateUs = PlayerPrefs.GetInt ("LastChallengeForRateUs");

        // At a non-zero generator index, the stored number is sent, and the full interstitial
        // shows only at index 3 (the simple one otherwise). At index 0 the full interstitial
        // always shows, and challenge_price is sent as CurrentLevelNumber - 1 only if nothing was
        // stored yet.
        if (generator.CurrentLevelIndex != 0)
        {
            HyperlytisSender.SetValue("challenge_price", PlayerPrefs.GetInt("LastChallengeForRateUs"));
            if (generator.CurrentLevelIndex == 3)
                AdManager.ShowInterstitial("Restart");
            else
                AdManager.ShowInterstitialSimple("Restart");
        }
        else
        {
            if (lastChallengeForRateUs == 0)
                HyperlytisSender.SetValue("challenge_price", generator.CurrentLevelNumber - 1);

            AdManager.ShowInterstitial("Restart");
        }
        
        PlayerPrefs.SetInt ("LastChallengeForRateUs", generator.CurrentLevelNumber);

        // Below levelForDailyReward the level ends without popups. For example, with the default
        // of 15, index 10 takes the quiet path and index 15 the full one.
        if (generator.CurrentLevelIndex < levelForDailyReward)
        {
            EndCurrentLevelWithoutPopups();
        }
        else
        {
            EndCurrentLevel();
        }
    }


    
    public int CalcProgressPercent () {
        // Level progress is a fraction, so 0.456 becomes 46. With no level the result is 0.
        return level ? Mathf.RoundToInt(level.CurrentLevelProgress * 100) : 0;
    }

    public int LevelForDailyReward => levelForDailyReward;

    private bool TryShowRateUs()
    {
        // Only every third level number, such as 3, 6 or 9, can ask for a review.
        if (LastCompletedChallenge % 3 != 0)
            return false;

        var lastLevelForFirstRateus = PlayerPrefs.GetInt("LastLevelForFirstRateus");
        var rateTime = PlayerPrefs.GetFloat("ReviewASK_Timer", 0f);
        
        // With no stored stamp, the first eligible call only stores the current unscaled time and
        // returns false.
        if (rateTime == 0)
        {
            PlayerPrefs.SetFloat("ReviewASK_Timer", UnityEngine.Time.unscaledTime);
            return false;
        }

        var currentTime = Time.unscaledTime;
        
        // Later calls ask only when more than 600 seconds of unscaled time have passed since the
        // stored stamp.
        if (currentTime - rateTime > 600f)
        {

            // Game sounds are paused for the native review request and resumed in its completion
            // callback. The timer is restamped right away, not when the callback runs.
            Assets.Code.Sound.SoundManager.instance.PauseSounds();
            
            CoreApplication.NativeUi.RequestReview(() =>
            {
                Assets.Code.Sound.SoundManager.instance.UnPauseSounds();
            });
            PlayerPrefs.SetFloat("ReviewASK_Timer", UnityEngine.Time.unscaledTime);

            return true;
        }

        return false;
    }

    private void OnDailyPopupHandled()
    {
        // Shows at most one popup per call. The offer gets this method as its callback, so when it
        // closes the chain is checked again from rate-us.
        if (TryShowRateUs())
        {
            return;
        }

        if (TryShowOfferPopup(OnDailyPopupHandled))
            return;
        
        if (TryShowLeaderboard())
        {
            return;
        }
        
    }

    private void ClaimReward(bool isLose, bool isSkip = false)
    {
        bool isControlFlowInterrupted = false;
        // With no generator, or no next level, nothing happens: no ads, no popups and no rebuild.
        if (generator == null || !generator.HasNextLevel)
        {
            return;
        }
        // This block runs on every call, including the re-entries from the popup callbacks below.
        if (!isLose)
        {
            if (currentChallengeType != ChallengeType.Rebirth && !isSkip)
            {
                Stats.GetInstance()?.ClaimReward(currentChallengeType);
            }
            if (isSkip)
            {
                FirebaseManager.Instance.SendBuyHumanPopupMissed();
            }
            else
            {
                FirebaseManager.Instance.SendRewardAdsViewed_HumanPopup();
            }

            AdManager.ShowInterstitialDelayed();
        }
        else
        {
            if (generator.LoseLevelIndex < levelForDailyReward)
            {
                AdManager.ShowInterstitial("Level End");
            }
        }

        // Short-circuit OR tries key, buy-human, gift and offer in that order and opens only the
        // first that shows. Each callback calls ClaimReward again with the same flags, so the
        // level is rebuilt only once no popup shows.
        bool isOfferFlowInterrupted = TryShowKeyPopup(() => ClaimReward(isLose, isSkip)) || TryShowBuyHumanPopup(() => ClaimReward(isLose, isSkip))
            || TryShowGiftPopup(() => ClaimReward(isLose, isSkip)) || TryShowOfferPopup(() => ClaimReward(isLose, isSkip));
        if (isOfferFlowInterrupted)
        {
            isControlFlowInterrupted = true;
        }
        else
        {
            if (!isLose)
            {
                // After a win, the welcome popup's start handler is added back (removed first to
                // avoid duplicates), so its start schedules a level build after 0.2 seconds.
                ChallengeWelcomePopup.OnChallengeStart -= ChallengeWelcomePopapOnChallengeStart;
                ChallengeWelcomePopup.OnChallengeStart += ChallengeWelcomePopapOnChallengeStart;
            }

            OnLevelDestroyed?.Invoke();
            CurrentLevel.OnDestroy();
            level.DestroyCurrentLevel();
            // Destroy takes effect at the end of the frame, so Instantiate below still copies the
            // old Level object.
            Destroy(level.gameObject);

            // The clone's children are deactivated until new stages are set. CreateNewLevel then
            // subscribes the completion handler on the clone through BuildLevel.
            level = Instantiate(level);
            foreach (Transform child in level.transform)
            {
                child.gameObject.SetActive(false);
            }

            if (isLose)
            {
                // A loss or chest level moves the generator by LoseCurrentLevel; a win or skip
                // moves it by SelectNextLevel.
                generator.LoseCurrentLevel();
            }
            else
            {
                generator.SelectNextLevel();
            }
        }

        if (isControlFlowInterrupted)
        {
            return;
        }
        
        // A win builds the next level; a loss (a skip, a chest level) builds the level the
        // generator is left on, as the map's play button would.
        CreateNewLevel();
    }

    private bool TryShowKeyPopup(Action callback)
    {
        // All the keys of a chest are in: the chest opens.
        if (Profile.Inst.GetCurrentCurrency(Profile.CurrencyType.GameKey) >= Profile.Inst.GameKeyCountPerChest)
        {
            Common.PopupManager.Instance.ShowKeyPopup(callback);
            return true;
        }
        // Without remote config, only a full chest can open the popup.
        if (FirebaseInitializer.RCManager == null)
            return false;

        var keysCount = FirebaseInitializer.RCManager.KeysCount;
        var keysLevels = FirebaseInitializer.RCManager.KeysLevels;

        // The game screen is taken from the current ball, then from a scene search. Without one,
        // no free key is given.
        GameScreen gameScreen = LevelManager.Instance.Ball.GameScreenInstance;
        if (gameScreen == null)
        {
            gameScreen = FindObjectOfType<GameScreen>();
        }
        if (gameScreen == null)
        {
            return false;
        }
        
        // Looks for the current level number among the first keysCount remote entries. For
        // example, with keysLevels [5, 12] at level 12, the level is marked in PlayerPrefs, one
        // key is added and the popup opens.
        for (var i = 0; i < keysCount; i++)
        {
            if (LastCompletedChallenge == keysLevels[i])
            {
                PlayerPrefs.SetInt($"KeyOfChallenge_{LastCompletedChallenge}", 1);
                Profile.Inst.AddKeys(1);
                FirebaseManager.Instance.SendFreeKeyObtained();
                Common.PopupManager.Instance.ShowKeyPopup(callback);
                return true;
            }
        }
        return false;
    }

    private bool TryShowBuyHumanPopup(Action callback)
    {
        // Offered again minLevelsBetweenHumanPopup completed levels after the last offer.
        if (leftLevelsCountForHumanPopup > 0)
        {
            return false;
        }
        // The offer is made only when IsAllHumansAreGranted is true and at least one human id can
        // be bought.
        if (!GameManager.HumansData.IsAllHumansAreGranted())
        {
            return false;
        }
        
        
        string[] humanIdsAvailableForBuy = HumanManager.GetHumanIdsAvailableForBuy();
        if (humanIdsAvailableForBuy.Length == 0)
        {
            return false;
        }

        // A random buyable id is picked, but a humanId set in the current level's config replaces
        // it.
        var humanIdIndex = Random.Range(0, humanIdsAvailableForBuy.Length);
        var humanId = humanIdsAvailableForBuy[humanIdIndex];

        string shopItemForHumanPopupId = CLevelConfigConfig.GetLevelConfigById(LastCompletedChallenge).humanId;

        if (!string.IsNullOrEmpty(shopItemForHumanPopupId))
        {
            humanId = shopItemForHumanPopupId;
        }
        
        CoolShopData coolShopData = CoolShopManager.Instance.coolShopData;

        IShopItem neededShopItem = null;
        foreach (ShopCategory coolShopConfigShopCategory in coolShopData.coolShopConfig.ShopCategories)
        {
            // The id is read by reflection from CoolShopCharacter's public field id on each item.
            // The first category with a match wins, and no match means no popup.
            FieldInfo idFieldInfo = typeof (CoolShopCharacter).GetField("id");
            neededShopItem = coolShopConfigShopCategory.ShopItems.FirstOrDefault(item => (string) idFieldInfo.GetValue(item) == humanId);
            if(neededShopItem != null) break;   
        }
        if(neededShopItem == null) return false;

        // The ask count goes up even when the try count below stops the popup.
        HumanManager.AddAskHumanForBuyHumanPopupCount(humanId);
        
        // A missing key counts as 1 try, which is stored back as 0. With the default, each human
        // is offered once, and later calls return false.
        int humanBuyPopupTryCount = PlayerPrefs.GetInt(HUMAN_BUY_TRY_COUNT_PREFIX + humanId, 1);
        if (humanBuyPopupTryCount == 0)
        {
            return false;
        }

        PlayerPrefs.SetInt(HUMAN_BUY_TRY_COUNT_PREFIX + humanId, humanBuyPopupTryCount - 1);
        // Time scale ramps from 0 to 1 over 0.5 seconds with OutSine easing, on unscaled time.
        DOVirtual.Float(0.0f, 1f, 0.5f, (value) =>
        {
            print("Timescale - " + value);
            Time.timeScale = value;
        }).SetEase(Ease.OutSine).SetUpdate(true);
        
        Canvas canvas = GetComponentInParent<Canvas>();
        // Without a parent Canvas, false is returned with the try count already reduced.
        if (canvas == null)
        {
            return false;
        }
        // The skip handler and the reset countdown are set only when the popup opens.
        // ContinueScript carries the caller's continuation.
        BuyHumanPopup.OnSkip += BuyHumanPopupOnSkip;
        leftLevelsCountForHumanPopup = minLevelsBetweenHumanPopup;
        BuyHumanPopup buyHumanPopup = CoreApplication.NativeUi.OpenScreen(isHuman : false, AllScreens.BuyHumanPopup) as BuyHumanPopup;
        buyHumanPopup.ContinueScript = callback;
        buyHumanPopup.Setup(new IShopItem[1] { neededShopItem });
        
        FirebaseManager.Instance.SendBuyHumanPopupViewed(humanId);

        return true;
    }
    
    private bool TryShowGiftPopup(Action callback)
    {
        // Checked only after minLevelsForGift completions since the last reset. A shown gift ends
        // the mission session and restarts the count.
        if (levelsCountForPrize < minLevelsForGift)
            return false;
        
        TempRewardPrizeSystem prizeSystem = TempRewardPrizeSystem.GetInstance(false);
        if (prizeSystem.IsPrizeAvailable())
        {
            GameScreen gameScreen = LevelManager.Instance.Ball.GameScreenInstance;
            Common.PopupManager.Instance.ShowGiftPopup(callback, new PrizePopupInfo { isPrizeByAds = false });
            GameManager.MissionController.EndCurrentSession();
            levelsCountForPrize = 0;
            return true;
        }
        
        return false;
    }
    
    private bool TryShowOfferPopup(Action callback)
    {
        // The offer needs remote offers on, no NoAds, IAP offers not disabled, no offer timer
        // still running, and LastCompletedChallenge at or past the remote LevelForOffer.
        if (!FirebaseInitializer.RCManager.SpecialOffers.Enabled)
            return false;
        
        if (!StatisticsManager.Instance.IsNoAds)
        {
            if (generator == null)
                return false;
            
            if (FirebaseInitializer.RCManager.SpecialOffers.IsIapDisabled)
                return false;

            

            var noAdsBought = StatisticsManager.Instance.IsNoAds;

            if (noAdsBought)
                return false;

            var levelForOffer = FirebaseInitializer.RCManager.SpecialOffers.LevelForOffer;

            if (Assets.Code.PopUps.OfferPopup.LeftTimeMSec > 0)
                return false;

            if (LastCompletedChallenge < levelForOffer)
                return false;

            FirebaseInitializer.Analytics.LogEvent(FBConstants.DayOfferShow);
            Assets.Code.PopUps.TimeHolder.Instance.CallParser();
            
            // When the last loaded game scene is the map, the offer timer is restarted at its
            // maximum and written out before the panel opens.
            if (SceneManager.Instance.SceneMap == SceneManager.Instance.LastLoadedGameScene)
            {
                Assets.Code.PopUps.OfferPopup.LeftTime = Assets.Code.PopUps.OfferPopup.MaxTime;
                Assets.Code.PopUps.TimeHolder.Instance.WriteTime ();
            }
            
            // The panel receives the caller's callback, either ClaimReward's re-entry or
            // OnDailyPopupHandled.
            CoreApplication.NativeUi.OpenScreen(isHuman : false, AllScreens.SpectialOfferPanel, callback);


            return true;
        }

        return false;
    }

    public bool IsHumanShowAvailable(string id)
    {
        // The key is the try-count prefix, then _FreeShowLevel_, then the id. A missing key
        // defaults to 11, so a human is available from level 11 on; SetHumanShowNotAvailable
        // stores 11111, which keeps it unavailable until that level.
        int lastFreeShowLevel = PlayerPrefs.GetInt(LevelManager.HUMAN_BUY_TRY_COUNT_PREFIX + "_FreeShowLevel_" + id, 11);

        if (lastFreeShowLevel > LastCompletedChallenge)
        {
            return false;
        }
        
        return true;
    }
    
    private void SetHumanShowNotAvailable(string id)
    {
        Debug.LogWarning("Set false = " + id);
        PlayerPrefs.SetInt(LevelManager.HUMAN_BUY_TRY_COUNT_PREFIX + "_FreeShowLevel_" + id, 11111);
    }
    
    public void SetDebugChallengeNumber (int number)
    {
        // Saved progress is cleared before the reload. ReloadLevel rebuilds from the generator,
        // and the new number drives the build only if the reload comes back empty; PlayerPrefs is
        // written after the reload.
        LastCompletedChallenge = number;
        LevelSaver.ClearData ();
        ReloadLevel ();

        PlayerPrefs.SetInt ("LastCompletedChallenge", LastCompletedChallenge);
    }

    public IShopItem ShopItemForHumanPopup()
    {
        // Uses the same selection as TryShowBuyHumanPopup, but is gated on native ads instead of
        // the countdown. It has no side effects: it neither raises the ask count nor spends a try,
        // and it returns null wherever the popup would be skipped.
        if (!GameManager.NativeAdsEnabled)
        {
            return null;
        }

        if (!GameManager.HumansData.IsAllHumansAreGranted())
        {
            return null;
        }
        
        
        string[] humanIdsAvailableForBuy = HumanManager.GetHumanIdsAvailableForBuy();
        if (humanIdsAvailableForBuy.Length == 0)
        {
            return null;
        }

        var humanIdIndex = Random.Range(0, humanIdsAvailableForBuy.Length);
        var humanId = humanIdsAvailableForBuy[humanIdIndex];

        string shopItemForHumanPopupId = CLevelConfigConfig.GetLevelConfigById(LastCompletedChallenge).humanId;

        if (!string.IsNullOrEmpty(shopItemForHumanPopupId))
        {
            humanId = shopItemForHumanPopupId;
        }
        
        CoolShopData coolShopData = CoolShopManager.Instance.coolShopData;

        IShopItem neededShopItem = null;
        foreach (ShopCategory coolShopConfigShopCategory in coolShopData.coolShopConfig.ShopCategories)
        {
            FieldInfo idFieldInfo = typeof (CoolShopCharacter).GetField("id");
            neededShopItem = coolShopConfigShopCategory.ShopItems.FirstOrDefault(item => (string) idFieldInfo.GetValue(item) == humanId);
            if(neededShopItem != null)  break;   
        }
        if(neededShopItem == null) return null;
        
        int humanBuyPopupTryCount = PlayerPrefs.GetInt(LevelManager.HUMAN_BUY_TRY_COUNT_PREFIX + humanId, 1);
        if (humanBuyPopupTryCount == 0)
        {
            return null;
        }
        

        return neededShopItem;
    }
}
