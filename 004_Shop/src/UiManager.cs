/*
 * Turns game, level and popup events into screen changes, and manages the stage, key and coin bars
 * and the cross-promo views. Awake stores the single instance and subscribes the popup, GDPR and
 * challenge handlers. Start subscribes the level, screen and touch handlers, builds bars for a
 * level created earlier, and opens the menu. OnDestroy removes every one of these handlers. The
 * field current holds the active screen type and decides where handlers go, such as where a
 * closing popup returns to. Finishing a level spawns one flying coin per rewarded coin, and the
 * coin with the last index triggers the end screen.
 */
using System.Collections.Generic;
using DG.Tweening;
using Dratenex.CrossPromo;
using Shop;
using TMPro;
using Ui.Screens.Shop;
using Common;
using UI.World;
using UnityEngine;
using UnityEngine.UI;

public partial class UiManager : MonoBehaviour
{
    /// <summary>
    /// Each static event starts with an empty delegate, so it can be raised with no null check even
    /// when nothing is subscribed.
    /// </summary>
    public static event System.Action OnCoinEndFlying = delegate { };
    public static event System.Action OnRestart = delegate { };
    public static event System.Action OnSkip = delegate { };
    public static event System.Action<List<Stage>> OnUiForCreatedLevelCreated = delegate { };

    [SerializeField]
    private List<ScreenType> needShowCoinsScreenTypes;

    [SerializeField]
    private CoinAnimation animationCoinPrefab;

    [SerializeField]
    private Vector2 ipadReferenceResolution;

    [SerializeField]
    private CanvasScaler scaler;

    [SerializeField]
    private List<BaseScreen> allScreensPrefabs;

    [SerializeField]
    private Transform screenTransform;

    [SerializeField]
    private Transform stageBarTransform;

    [SerializeField]
    private Transform keyBarTransform;

    [SerializeField]
    private Transform coinBarTransform;

    [SerializeField]
    private CrossPromoView crossPromoRestartScreenView;

    [SerializeField]
    private CrossPromoView crossPromoMainScreenView;

    [SerializeField]
    private Button skipButton;

    [SerializeField]
    private float skipLevelScaleSize;

    [SerializeField]
    private int levelsCountForSkipButtonSize;

    [SerializeField]
    private List<LevelStageBarInfo> levelStageBarInfos;

    [SerializeField]
    private KeyBar keysBarPrefab;

    [SerializeField]
    private CoinBar coinBarPrefab;

    /// <summary>
    /// Seconds between the dead screen appearing and the interstitial ad, when one is due.
    /// </summary>
    [SerializeField]
    private float timeToShowDead;

    [SerializeField]
    private float timeToShowEnd;

    [SerializeField]
    private float timeToHideHalloweenAnimation;

    [SerializeField]
    private List<BaseAnimation> halloweenAnimations;

    [SerializeField]
    private GameObject instagramPromote;

    [SerializeField]
    private Button instagramButton;

    #region Private vars

    /// <summary>
    /// Set in Awake without a check, so the last UiManager to wake becomes Instance.
    /// </summary>
    private static UiManager instance;
    /// <summary>
    /// Reset to null on a fresh restart and when moving to the next level.
    /// </summary>
    private static object skipTemp;

    /// <summary>
    /// Created by ShowStageBar and destroyed by HideCurrentBar without being reset; Unity's null
    /// comparison treats a destroyed object as null, which is what LevelManager_OnLevelCreated
    /// tests.
    /// </summary>
    private StagesBar currentBar;
    /// <summary>
    /// Refreshed, shown and hidden through null-conditional calls, so these may be null, though
    /// CoinPosition reads coinBar directly.
    /// </summary>
    private KeyBar keyBar;
    private CoinBar coinBar;

    private bool isNeedSkip;
    private bool isNeedStageBar;

    /// <summary>
    /// Copied from the level's lose count each time a level is lost.
    /// </summary>
    private int loseLevelCount;

    /// <summary>
    /// While true, popup closes leave the screens alone, and ShowStageBar skips reloading the key
    /// and coin bars.
    /// </summary>
    public bool IsChallengeTutorialAvailable { get; set; }

    private ScreenType current;
    /// <summary>
    /// True when the banner was requested while a screen other than the menu was current.
    /// </summary>
    private bool mainScreenCrossPromoWaiting;
    private BaseScreen currentScreen;
    private bool isHalloween;

    #endregion

    /// <summary>
    /// The world point each coin flies to, converted from the coin bar's screen position; it is
    /// read when each coin's delayed flight begins.
    /// </summary>
    private Vector3 CoinPosition
    {
        get
        {
            return ScreenManager.Instance.ScreenToWorldPosition(coinBar.CoinPosition, default(Vector3));
        }
    }

    public static UiManager Instance
    {
        get
        {
            return instance;
        }
    }

    private void Awake()
    {
        instance = this;

        PopupManager.OnPopupShow += PopupManagerOnPopupShow;
        BasePopup.OnPopupHide += BasePopupOnPopupHide;
        GdprPopupManager.GdprPopupControl.onGdprPopupActiveStateChanged += GdprPopupOnGdprPopupActiveStateChanged;

        ChallengeWelcomePopup.OnChallengeStart += ChallengeWelcomePopapOnChallengeStart;
        GameScreen.OnChallengeClose += GameScreenOnChallengeClose;
    }

    /// <summary>
    /// Closing a challenge opens the challenge end screen with an empty EndScreenInfo.
    /// </summary>
    private void GameScreenOnChallengeClose()
    {
        ShowCurrentScreen(ScreenType.ChallengeEnd, new EndScreenInfo());
    }

    private void ChallengeWelcomePopapOnChallengeStart()
    {
        // The birthday challenge bar is built before the screen switches to the game.
        ShowStageBar(LevelType.BirthdayChallenge, ChallengeType.BirthDay);
        HideCurrentAndShow(ScreenType.Game);
    }

    private void GdprPopupOnGdprPopupActiveStateChanged(bool isOpen)
    {
        if (isOpen == false)
        {
            // The main-screen cross-promo info is only requested once the consent is settled: the
            // GDPR popup closed, or none was needed.
            CrossPromoManager.Instance.ShowMainScreenCrossPromoInfo();
        }
    }

    /// <summary>
    /// Acts only once no popup is left, whether the array is null or empty: the shop goes back a
    /// screen, the restart screen reruns the restart button handler, and any other screen is shown
    /// again through HideCurrentAndShow(current).
    /// </summary>
    private void BasePopupOnPopupHide()
    {
        if (IsChallengeTutorialAvailable == true)
            return;

        var activePopups = PopupManager.GetActivePopup();

        if (activePopups == null || activePopups.Length == 0)
        {
            if (current == ScreenType.Shop)
            {
                BackScreen();
            }
            else
            {
                if (current != ScreenType.Restart)
                {
                    HideCurrentAndShow(current);
                    return;
                }

                RestartButtonOnClick();
            }
        }
    }

    private void PopupManagerOnPopupShow()
    {
        var activePopups = PopupManager.GetActivePopup();

        // Only the first popup, when exactly one is active, switches to the Popup screen; popups
        // stacked on top of it change nothing.
        if (activePopups != null && activePopups.Length == 1)
        {
            EnableScreen(ScreenType.Popup);
            return;
        }
    }

    private void ShopWindowOnBackClicked()
    {
        BackScreen();
    }

    private void MenuScreenOnOpenShop()
    {
        ShowCurrentScreen(ScreenType.Shop);
    }

    private void MenuScreenOnOpenBallShop()
    {
        ShowCurrentScreen(ScreenType.Shop, new ShopWindowInfo { isHumanShop = false });
    }

    private void Start()
    {
        LevelManager.OnLevelStart += Level_OnGameStart;
        LevelManager.OnLevelLosed += Level_OnLevelLosed;
        LevelManager.OnLevelCreated += LevelManager_OnLevelCreated;
        LevelManager.OnAimingStopped += LevelOnMenuAiminStopped;

        ShopWindow.OnBackClicked += ShopWindowOnBackClicked;

        MenuScreen.OnOpenShop += MenuScreenOnOpenShop;
        MenuScreen.OnOpenBallShop += MenuScreenOnOpenBallShop;

        DeadScreen.OnRestart += DeadScreenOnRestart;
        DeadScreen.OnReborn += DeadScreenOnReborn;

        RestartScreen.OnRestartNew += RestartScreenOnRestartNew;

        EndScreen.OnNextLevel += EndScreenOnNextLevel;

        DebugScreen.OnSetLevel += DebugScreenOnSetLevel;
        DebugScreen.OnClose += DebugScreenOnClose;

        TouchManager.OnDebug += TouchManagerOnDebug;
        TouchManager.OnShopWindow += MenuScreenOnOpenShop;

        // The lambda reads OnSkip at click time, so handlers added later are still called.
        skipButton.onClick.AddListener(() => OnSkip());

        // A level built before these subscriptions (its LevelManager started first) gets its bars.
        if (LevelManager.Instance != null && LevelManager.Instance.CurrentLevel != null && LevelManager.Instance.CurrentLevel.Stages != null)
            LevelManager_OnLevelCreated(LevelManager.Instance.CurrentLevel.Stages);

        // The menu opens last, after any bars for an existing level have been built.
        HideCurrentAndShow(ScreenType.Menu);
    }

    public void LevelCompleted(LevelType levelType, int coinsCount)
    {
        // Runs once: after the coin with the last index lands, or at once when coinsCount is zero
        // or less.
        System.Action callback = delegate
        {
            OnCoinEndFlying();
            // The end screen opens only if the game screen is still current when the coins land.
            if (current == ScreenType.Game)
            {
                ShowCurrentScreen(ScreenType.End, new EndScreenInfo { coinsCount = coinsCount });
            }

            RemoveScreen(ScreenType.Dead);
            HideCurrentBar();
            keyBar?.Refresh();
        };

        // Coins start from the second stage's screen position (the only one on a one-stage level).
        StartCoroutine(StartCoinAnimation(new CoinAnimationInfo(Camera.main.WorldToScreenPoint(LevelManager.Instance.CurrentLevel.Stages[Mathf.Min(1, LevelManager.Instance.CurrentLevel.Stages.Count - 1)].transform.position), GameSoundType.CoinCollect), coinsCount, callback, (count) =>
         {
             // Handed to each coin's StartAnimation; the count it is given is passed to the
             // level's Rewarded.
             LevelManager.Instance.CurrentLevel.Rewarded(count);
         }));
    }

    private void Level_OnLevelLosed()
    {
        ShowCurrentScreen(ScreenType.Game);

        // The ad is scheduled only when a screen exists and it is not the reward screen; with no
        // screen or the reward screen, the dead screen is shown without an ad.
        if (currentScreen != null && currentScreen.Type != ScreenType.Reward)
        {
            ShowCurrentScreen(ScreenType.Dead);

            if (GamePlayPrefs.IsNeedShowAdvOnNextScreen)
            {
                DOVirtual.DelayedCall(timeToShowDead, () =>
                {
                    AdvertisingManager.Instance.ShowInterstitial();
                    // The flag is cleared only when the delayed call fires, after the ad is
                    // requested.
                    GamePlayPrefs.IsNeedShowAdvOnNextScreen = false;
                });
            }
        }
        else
        {
            ShowCurrentScreen(ScreenType.Dead);
        }

        keyBar?.Refresh();

        loseLevelCount = (LevelManager.Instance.CurrentLevel as Level).LevelLoseCount;

        (LevelManager.Instance.CurrentLevel as Level).SetLevelsDataToFirebase(LevelDataAnalyticsManager.MatchEvent.MatchFail, OnRestart);
    }

    private void DeadScreenOnRestart()
    {
        // OnRestart is raised even during the shot tutorial, but in that case the level is neither
        // restarted nor is the start count reset.
        OnRestart();

        if (UiTutorialHandler.Instance != null && UiTutorialHandler.Instance.CurrentTutor == Tutorial.TutorialType.Shot)
        {
            return;
        }

        startGameCounter = 0;
        LevelManager.Instance.RestartLevel();
    }

    private void RestartScreenOnRestartNew()
    {
        OnRestart();
        skipTemp = null;
        LevelManager.Instance.RestartLevel();
    }

    private void DeadScreenOnReborn()
    {
        // Builds the levels for the dead screen before caching obstacles, with a count of 1.
        LevelManager.Instance.CreateLevelsForDeadScreen();
        LevelManager.Instance.CacheObstacles(1);
    }

    private void EndScreenOnNextLevel()
    {
        skipTemp = null;

        startGameCounter = 0;

        LevelManager.Instance.MoveToNextLevel();
    }

    private void Level_OnGameStart()
    {
        // The first kick of a level played under the menu brings up the game screen.
        if (current == ScreenType.Menu)
            HideCurrentAndShow(ScreenType.Game);
        // The shot count restarts with each level start, while the start count keeps growing until
        // a restart or the next level resets it.
        shotCounter = 0;
        startGameCounter++;
    }

    private void DebugScreenOnSetLevel(int levelNumber)
    {
        // The level number is not passed on: this only shows the debug screen and pauses, and only
        // if the debug screen is not already current.
        TouchManagerOnDebug();
    }

    private void DebugScreenOnClose()
    {
        HideCurrentScreen();
        // Closing the debug screen resumes play, undoing the pause set when it opened.
        SetGameState(GameState.Play);
    }

    private void TouchManagerOnDebug()
    {
        if (current != ScreenType.Debug)
        {
            ShowCurrentScreen(ScreenType.Debug);
            SetGameState(GameState.Paused);
        }
    }

    private void LevelOnMenuAiminStopped()
    {
        HideCurrentAndShow(ScreenType.Game);
    }

    private void HideCurrentAndShow(ScreenType type, object screenInfo = null)
    {
        // With screens present, the one matching current is hidden, if it is found, before the new
        // type is shown; with an empty list the new screen is shown directly through ShowScreen.
        if (screens.Count > 0)
        {
            BaseScreen screen = screens.Find((x) => x.Type == current);

            if (screen != null)
            {
                screen.Hide();
            }

            ShowCurrentScreen(type, screenInfo);
        }
        else
        {
            ShowScreen(type, screenInfo);
        }
    }

    private void LevelManager_OnLevelCreated(List<Stage> stages)
    {
        // The bar is removed when a level ends, so each new level gets a fresh one.
        if (currentBar == null)
        {
            ShowStageBar(LevelManager.Instance.CurrentLevelType);
        }

        OnUiForCreatedLevelCreated(stages);
    }

    /// <summary>
    /// Static events would keep this destroyed object referenced and keep calling it, so each
    /// handler is removed here.
    /// </summary>
    void OnDestroy()
    {

        PopupManager.OnPopupShow -= PopupManagerOnPopupShow;
        BasePopup.OnPopupHide -= BasePopupOnPopupHide;

        ChallengeWelcomePopup.OnChallengeStart -= ChallengeWelcomePopapOnChallengeStart;
        GameScreen.OnChallengeClose -= GameScreenOnChallengeClose;
        GdprPopupManager.GdprPopupControl.onGdprPopupActiveStateChanged -= GdprPopupOnGdprPopupActiveStateChanged;

        ShopWindow.OnBackClicked -= ShopWindowOnBackClicked;

        MenuScreen.OnOpenShop -= MenuScreenOnOpenShop;
        MenuScreen.OnOpenBallShop -= MenuScreenOnOpenBallShop;

        DeadScreen.OnRestart -= DeadScreenOnRestart;
        DeadScreen.OnReborn -= DeadScreenOnReborn;

        RestartScreen.OnRestartNew -= RestartScreenOnRestartNew;

        EndScreen.OnNextLevel -= EndScreenOnNextLevel;

        LevelManager.OnLevelCreated -= LevelManager_OnLevelCreated;
        LevelManager.OnLevelStart -= Level_OnGameStart;
        LevelManager.OnLevelLosed -= Level_OnLevelLosed;
        LevelManager.OnAimingStopped -= LevelOnMenuAiminStopped;

        DebugScreen.OnSetLevel -= DebugScreenOnSetLevel;
        DebugScreen.OnClose -= DebugScreenOnClose;

        TouchManager.OnDebug -= TouchManagerOnDebug;
        TouchManager.OnShopWindow -= MenuScreenOnOpenShop;
    }

    #region Coin Animation

    /// <summary>
    /// Spawns reward coins at the world point of coinAnimationInfo.position and tracks each in
    /// flyingCoins, then starts their flights 0.05 s apart. Each landing adds one coin to the
    /// profile. The landing of the coin with the last index destroys the coins and runs callback.
    /// For example, a reward of 3 starts flights at 0, 0.05 and 0.1 s.
    /// </summary>
    public System.Collections.IEnumerator StartCoinAnimation(CoinAnimationInfo coinAnimationInfo, int reward, System.Action callback, System.Action<int> onStartFly, CoinAnimation coinPrefab = null)
    {
        // A reward of zero creates no coins and no tweens, so the callback is invoked at once.
        if (reward <= 0)
        {
            callback?.Invoke();
            yield break;
        }

        CoinAnimation[] coinAnimations = new CoinAnimation[reward];

        GameObject go;

        var position = ScreenManager.Instance.ScreenToWorldPosition(coinAnimationInfo.position, default(Vector3));

        for (int i = 0; i < reward; i++)
        {
            // A prefab passed by the caller replaces the default coin prefab.
            if (coinPrefab == null)
            {
                go = Instantiate(animationCoinPrefab.gameObject, screenTransform);
            }
            else
            {
                go = Instantiate(coinPrefab.gameObject, screenTransform);
            }

            go.transform.position = position;

            coinAnimations[i] = go.GetComponent<CoinAnimation>();
            coinAnimations[i].Initialize(position, screenTransform, coinAnimationInfo, 1);
            flyingCoins.Add(coinAnimations[i]);
        }


        for (int i = 0; i < reward; i++)
        {
            // The loop variable is copied so that each closure keeps its own index instead of
            // sharing i.
            int index = i;

            TweenCallback cb = delegate
            {
                // CoinsOnLevel rises only when a screen exists and it is not the game screen,
                // while the profile is credited for every coin.
                if (currentScreen != null && currentScreen.Type != ScreenType.Game)
                {
                    GameData.CoinsOnLevel++;
                }

                Profile.Inst.AddCoins(1);

                TrailData.Coins(1);
                // Only the coin with index reward - 1 cleans up and runs the callback.
                if ((index == reward - 1) && (coinAnimations.Length > 0))
                {
                    DestroyCoins();
                    if (callback != null)
                        callback();
                }
            };

            var coinAnimation = coinAnimations[i];
            // CoinPosition is evaluated inside the delayed call, so each coin targets the coin
            // bar's position at the moment its flight starts.
            DOVirtual.DelayedCall(index * 0.05f, () => coinAnimation.StartAnimation(CoinPosition, onStartFly, () => cb()));
        }

        // The coroutine ends after one frame; the scheduled tweens carry the coins from then on.
        yield return null;
    }

    public void SHOW_TEST_SCREEN(ScreenType type)
    {
        // Calls ShowScreen directly with no info and does not hide the current screen first.
        ShowScreen(type, (object)null);
    }

    public void NeedShowCoinBar()
    {
        coinBar?.Show();
    }

    public void NeedHideCoinBar()
    {
        coinBar?.Hide();
    }

    #endregion

    private void ShowStageBar(LevelType levelType, ChallengeType challengeType = ChallengeType.None)
    {
        // These four challenge level types get no stage bar, and any existing bar is destroyed.
        if (levelType == LevelType.ChallengeTutorial || levelType == LevelType.ChallengeBaloon || levelType == LevelType.ChallengeIceWater || levelType == LevelType.ChallengeTraffic)
        {
            HideCurrentBar();
        }
        else
        {
            StagesBar stagesBarUI;

            // The bar prefab is chosen by matching both the level type and the challenge type;
            // Start and level creation pass ChallengeType.None.
            var info = levelStageBarInfos.Find(x => x.levelType == levelType && x.challengeType == challengeType);

            if (info != null)
            {
                currentBar = Instantiate(info.stageBarPrefab, stageBarTransform);
                stagesBarUI = currentBar.GetComponent<StagesBar>();
                stagesBarUI?.Show();
            }
            else
            {
                HideCurrentBar();
            }

            // The key and coin bars are reloaded whether or not a stage bar prefab was found.
            if (IsChallengeTutorialAvailable == false)
            {
                ReloadKeyBar();
                ReloadCoinBar();
            }
        }

    }

    private void HideCurrentBar()
    {
        if (currentBar != null)
        {
            // Only the GameObject is destroyed; the reference stays in currentBar.
            Destroy(currentBar.gameObject);
        }
    }

    public void ShowMainScreenCrossPromo()
    {
        // The banner belongs to the menu: asked for over another screen, it waits for the menu.
        mainScreenCrossPromoWaiting = current != ScreenType.Menu;
        if (mainScreenCrossPromoWaiting) return;
        crossPromoMainScreenView?.gameObject.SetActive(true);
        // The view is installed only when one is assigned.
        if (crossPromoMainScreenView != null) CrossPromoManager.Instance.Install(crossPromoMainScreenView);
    }

    public void HideMainScreenCrossPromo()
    {
        // Hide() also moves the view to its next banner.
        if (crossPromoMainScreenView != null && crossPromoMainScreenView.gameObject.activeSelf) crossPromoMainScreenView.Hide();
        // The view is deactivated even when Hide was skipped because it was already inactive.
        crossPromoMainScreenView?.gameObject.SetActive(false);
    }

    public void ShowRestartScreenCrossPromo()
    {
        // Unlike the main-screen banner, this one does not wait for a particular screen and
        // appears at once.
        crossPromoRestartScreenView?.gameObject.SetActive(true);
        if (crossPromoRestartScreenView != null) CrossPromoManager.Instance.Install(crossPromoRestartScreenView);
    }

    public void HideRestartScreenCrossPromo()
    {
        // Same pattern as the main-screen banner: Hide runs only on an active view, then the view
        // is deactivated.
        if (crossPromoRestartScreenView != null && crossPromoRestartScreenView.gameObject.activeSelf) crossPromoRestartScreenView.Hide();
        crossPromoRestartScreenView?.gameObject.SetActive(false);
    }

    [System.Serializable]
    private class LevelStageBarInfo
    {
        public LevelType levelType;
        public ChallengeType challengeType;
        public StagesBar stageBarPrefab;
    }
}
