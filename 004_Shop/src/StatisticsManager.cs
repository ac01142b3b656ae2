/*
 * Keeps play statistics and flags for the game, mostly stored in PlayerPrefs under fixed keys, and
 * exposes them through a static instance set in Awake. Start counts sessions and days played, then
 * subscribes to level, ball and revive events. The handlers raise the attempt and revive counters,
 * record the last completed level and build a stage label. OnApplicationPause recomputes the
 * session seconds from the open time and saves PlayerPrefs when the app goes to the background,
 * and OnDestroy removes the handlers again.
 */
using Facebook.Unity;
using Prinomex.Aptabase;
using Prinomex.Base;
using Profile;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class StatisticsManager : MonoBehaviour, Prinomex.Base.IGameStatsProvider
{
    public static StatisticsManager Instance
    {
        get { return instance; }
    }

    /// <summary>
    /// Raised by the LastCompletedLevel setter only when the stored value changes. OnDestroy drops
    /// all of its subscribers.
    /// </summary>
    public static event Action OnCompletedLevelsChanged;
    /// <summary>
    /// Passes on Unity's pause flag: true when the app goes to the background, false when it comes
    /// back.
    /// </summary>
    public static event Action<bool> OnApplicationPaused;

    public bool IsAllCharacterOpen
    {
        get
        {
            return isAllCharacterOpen;
        }
        set
        {
            isAllCharacterOpen = value;
        }
    }
    public int CoinsForOffer
    {
        get
        {
            return coinsForOffer;
        }
        set
        {
            coinsForOffer = value;
        }
    }
    public bool IsNoAds
    {
        get
        {
            return PlayerPrefsX.GetBool("isNoAds");
        }
        set
        {
            PlayerPrefsX.SetBool("isNoAds", value);
        }
    }
    public bool IsFirstOpen
    {
        get { return isFirstOpen; }
    }
    public string OfferPopupPlacement { get; set; }
    public Profile.IUserProfileModel UserProfileModel { get; private set; }
    public int LastCompletedLevel
    {
        // If no key is stored, the getter writes -1 and returns it. So -1 means no level is
        // recorded yet, and the first read also writes.
        get
        {
            string key = "lastCompletedLevel";
            if (PlayerPrefs.HasKey(key))
            {
                return PlayerPrefs.GetInt(key);
            }
            else
            {
                PlayerPrefs.SetInt(key, -1);
                return -1;
            }
        }
        set
        {
            string key = "lastCompletedLevel";
            // Comparing with the stored value stops repeated sets from raising the event: setting
            // 4 twice raises OnCompletedLevelsChanged once.
            if (value != LastCompletedLevel)
            {
                PlayerPrefs.SetInt(key, value);
                OnCompletedLevelsChanged?.Invoke();
            }
        }
    }
    public int LastCompletedLevelAfterRateUsUpdate
    {
        get
        {
            string key = "lastCompletedLevelAfterRateUsUpdate";
            if (PlayerPrefs.HasKey(key))
            {
                return PlayerPrefs.GetInt(key);
            }
            else
            {
                PlayerPrefs.SetInt(key, -1);
                return -1;
            }
        }
        set
        {          
            // Only a higher value is stored. With 5 saved, setting 3 is ignored and setting 7 is
            // kept. On a fresh install the getter first writes -1, so any value of 0 or more is
            // stored.
            if (value > LastCompletedLevelAfterRateUsUpdate)
            {
                PlayerPrefs.SetInt("lastCompletedLevelAfterRateUsUpdate", value);
            }
        }
    }
    public bool IsRateUsUpdatedUser
    {
        get { return isRateUsUpdatedUser; }
    }
    public bool IsFirstGift
    {
        get
        {
            return PlayerPrefsX.GetBool("isFirstGift", true);
        }
        set
        {
            PlayerPrefsX.SetBool("isFirstGift", value);
        }
    }
    public bool IsFirstChallenge
    {
        get
        {
            return PlayerPrefsX.GetBool("IsFirstChallenge", true);
        }
        set
        {
            PlayerPrefsX.SetBool("IsFirstChallenge", value);
        }
    }
    public string EndOfferTime
    {
        get
        {
            return PlayerPrefs.GetString("endOfferTime");
        }
        set
        {
            PlayerPrefs.SetString("endOfferTime", value);
        }
    }
    public string CurrentStageName
    {
        get { return PlayerPrefs.GetString("CurrentStageName"); }
        private set { PlayerPrefs.SetString("CurrentStageName", value); }
    }
    public int CurrentStageNumber
    {
        get { return PlayerPrefs.GetInt("CurrentStageNumber"); }
        set { PlayerPrefs.SetInt("CurrentStageNumber", value); }
    }
    public int LevelAttemptsCount
    {
        get { return PlayerPrefs.GetInt("LevelAttemptsCount"); }
        set { PlayerPrefs.SetInt("LevelAttemptsCount", value); }
    }
    public int LevelRevivesCount
    {
        get { return PlayerPrefs.GetInt("LevelRevivesCount"); }
        set { PlayerPrefs.SetInt("LevelRevivesCount", value); }
    }
    public int LevelCountOnThisSession
    {
        get
        {
            return levelCountOnThisSession;
        }
        set
        {
            levelCountOnThisSession = value;
        }
    }
    public int SessionAttemptsCount
    {
        get { return PlayerPrefs.GetInt("SessionAttemptsCount"); }
        set { PlayerPrefs.SetInt("SessionAttemptsCount", value); }
    }
    public int SessionRevivesCount
    {
        get { return PlayerPrefs.GetInt("SessionRevivesCount"); }
        private set { PlayerPrefs.SetInt("SessionRevivesCount", value); }
    }
    public int SecInSession
    {
        get { return secInSession; }
        private set { secInSession = value; }
    }
    private int LastSecInGame
    {
        get { return PlayerPrefs.GetInt("LastSecInGame"); }
        set { PlayerPrefs.SetInt("LastSecInGame", value); }
    }
    public int SessionId
    {
        get { return PlayerPrefs.GetInt("SessionId"); }
        private set { PlayerPrefs.SetInt("SessionId", value); }
    }
    public int BonusLevelNumber
    {
        get { return PlayerPrefs.GetInt("BonusLevelNumber"); }
        set { PlayerPrefs.SetInt("BonusLevelNumber", value); }
    }
    public int ChallengeLevelAttemptsCount
    {
        get { return PlayerPrefs.GetInt("ChallengeLevelAttemptsCount"); }
        set { PlayerPrefs.SetInt("ChallengeLevelAttemptsCount", value); }
    }
    public int ChallengeLevelRevivesCount
    {
        get { return PlayerPrefs.GetInt("ChallengeLevelRevivesCount"); }
        set { PlayerPrefs.SetInt("ChallengeLevelRevivesCount", value); }
    }
    public int DaysInGame
    {
        get { return PlayerPrefs.GetInt("DaysInGame"); }
        set { PlayerPrefs.SetInt("DaysInGame", value); }
    }
    public string FirstOpenTime
    {
        get { return PlayerPrefs.GetString("FirstOpenTime"); }
        private set { PlayerPrefs.SetString("FirstOpenTime", value); }
    }
    public string LastDailyOpenTime
    {
        get { return PlayerPrefs.GetString("LastDailyOpenTime"); }
        set { PlayerPrefs.SetString("LastDailyOpenTime", value); }
    }

    private static StatisticsManager instance;
    private const string LST_SEC_IN_GAME = "LastSecsInGame";
    /// <summary>
    /// Start of the current foreground stretch. It is set in Start and on resume, and it is
    /// subtracted from the current time to get SecInSession.
    /// </summary>
    private DateTime openTime;
    /// <summary>
    /// The time the app last went to the background. On resume, pauseDuration is measured from it.
    /// </summary>
    private DateTime pauseTime;
    private int lastTime;
    private int secInSession;
    private float pauseDuration;
    private bool isOpen;
    private bool isFirstOpen;
    private bool isNeedSendLastSecInGame;
    private bool isAllCharacterOpen;
    private int levelCountOnThisSession;
    private int coinsForOffer;
    public bool isRateUsUpdatedUser;

    private void SetLastCompletedLevel(int index)
    {
        LastCompletedLevel = index;
    }

    private void Awake()
    {
        // The "Installed" array holds the day, month and year of the previous launch, and only its
        // first element, the day of the month, is compared. A new day number resets
        // BonusLevelNumber. The same day number in a later month does not reset it.
        if (PlayerPrefsX.GetIntArray("Installed", DateTime.Now.Day, 3)[0] != DateTime.Now.Day)
        {
            BonusLevelNumber = 0;
        }
        // This is rewritten on every launch, so the check above always compares with the launch
        // before.
        PlayerPrefsX.SetIntArray("Installed", new[] { DateTime.Now.Day, DateTime.Now.Month, DateTime.Now.Year });

        // Instance and the profile model are set here, so other components can read them from
        // their own Start.
        instance = this;
        UserProfileModel = new UserProfileModel();

        lastTime = -1;
        PlayerPrefsX.SetBool("isNotTutorial", true);
        // This runs in Awake, so AnalyticsPosterController.Instance must already be set by then,
        // or this line throws.
        AnalyticsPosterController.Instance.isTrack = IsNoAds;
    }

    private void Start()
    {
        // The key defaults to true and is written false just below, so isFirstOpen is true only on
        // the first launch that reaches Start.
        if(PlayerPrefsX.GetBool("IsFirstOpen", true)) {
            FirstOpenTime = DateTime.Now.ToString();
            isFirstOpen = true;
        }
        else {
            FirstOpenTime = PlayerPrefs.GetString("FirstOpenTime");
            isFirstOpen = false;
        }

        PlayerPrefsX.SetBool("IsFirstOpen", false);

        // Whole hours since the previous launch, cut toward zero, or 0 when no time is stored. The
        // value is written with DateTime.ToString and read back with DateTime.Parse, both using
        // the current culture.
        int hoursSinceLastOpen = LastDailyOpenTime.Length > 0
            ? (int)(DateTime.Now.Subtract(DateTime.Parse(LastDailyOpenTime)).TotalHours)
            : 0;

        // LastDailyOpenTime is rewritten on every launch, so DaysInGame grows only when two
        // launches are 24 hours or more apart. Launches at 09:00 and at 08:00 the next day add
        // nothing.
        if(hoursSinceLastOpen >= 24) { DaysInGame += 1; }
        LastDailyOpenTime = DateTime.Now.ToString();
        openTime = DateTime.Now;
        SecInSession = 0;
        // The stored int starts at 0, so the first session that reaches Start gets id 1.
        SessionId++;
        if(isFirstOpen && CrosspromoAnalytics.Instance.isDebugStartGame) {
            Ack.StartGame();
        }

        // Level.OnLevelLosed is not subscribed here. It is added for each created ball in
        // Level_OnBallCreated.
        LevelManager.OnLevelCompleted += LevelOnLevelComplete;
        Level.OnBallCreated += Level_OnBallCreated;
        DeadScreen.OnReborn += DeadScreenOnReborn;
    }

    private void OnDestroy()
    {
        // The event is static and outlives this component, so setting it to null also drops the
        // subscribers of every other class.
        OnCompletedLevelsChanged = null;

        LevelManager.OnLevelCompleted -= LevelOnLevelComplete;
        Level.OnBallCreated -= Level_OnBallCreated;
        DeadScreen.OnReborn -= DeadScreenOnReborn;
        Level.OnLevelLosed -= Level_OnLevelLosed;

        if(isNeedSendLastSecInGame) {
            LastSecInGame = LastSecInGame + SecInSession;
        }
    }

    private void LevelOnLevelComplete(LevelType levelType)
    {
        // A chest or reborn level moves the saved level on no further; any other won level is the
        // one the saved level names (counted from 1), so its index is one less.
        if (levelType != LevelType.Chest && levelType != LevelType.Reborn)
            SetLastCompletedLevel(LevelManager.Instance.RankedLevelIndex);
    }

    private void Level_OnBallCreated(Ball ball)
    {
        // Each created ball gets its own new-stage handler; the loss handler is kept to one.
        ball.OnBallOnNewStage += Ball_OnBallOnNewStage;
        // Removing a handler that is not attached does nothing, so this remove-then-add keeps
        // exactly one subscription however many balls are created.
        Level.OnLevelLosed -= Level_OnLevelLosed;
        Level.OnLevelLosed += Level_OnLevelLosed;
    }

    private void Ball_OnBallOnNewStage(Stage stage)
    {
        // This records the build index of the active scene, not a count of stages.
        CurrentStageNumber = SceneManager.GetActiveScene().buildIndex;
        // The stage reached names it, so with level type "Game", stage "X" and stage 2 of 5 the
        // result is "Game X 2/5".
        CurrentStageName = string.Format("{0} {1} {2}/{3}",
            LevelManager.Instance.CurrentLevelType, 
            stage.name,
            ManagerLocator.Instance.Level.CurrentStageNumberForLabel,
            ManagerLocator.Instance.Level.StageCountForLabel);
    }

    private void Level_OnLevelLosed()
    {
        // Each loss adds one to the session total and one to the level total. Neither count is
        // reset in this class.
        SessionAttemptsCount++;
        LevelAttemptsCount++;
    }

    private void DeadScreenOnReborn()
    {
        SessionRevivesCount++;
        LevelRevivesCount++;
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        // Listeners hear about the pause before the session seconds are updated.
        OnApplicationPaused?.Invoke(pauseStatus);
        if(pauseStatus) {
            // LogSessionEnd first reports the old SecInSession, then recomputes it from openTime.
            // Opened at 10:00:00 and paused at 10:02:30, it becomes 150.
            LogSessionEnd(false);
            if(isOpen) {
                isOpen = false;
            }

            pauseTime = DateTime.Now;
            // Writes PlayerPrefs to disk now, because a mobile app in the background can be closed
            // without any further callback.
            PlayerPrefs.Save();
        }
        else {
            // The seconds are recomputed against the old openTime, so they include the time spent
            // in the background. openTime moves to the current time only after this.
            LogSessionEnd(true);
            // The time in the background, in seconds. On a resume with no earlier pause, pauseTime
            // is still the default DateTime, so this value is very large.
            pauseDuration = (float)DateTime.Now.Subtract(pauseTime).TotalSeconds;
            if(!isOpen) {
                isOpen = true;
                openTime = DateTime.Now;
            }
        }
    }

    private void LogSessionEnd(bool isStart)
    {
        if(CrosspromoAnalytics.Instance.isDebugStartGame) Ack.LogSessionEnd(isStart, SecInSession);
        // The cast cuts the value to whole seconds.
        SecInSession = (int)(DateTime.Now.Subtract(openTime).TotalSeconds);
    }

    /// <summary>
    /// Clears the flag that OnDestroy checks before adding SecInSession to LastSecInGame.
    /// </summary>
    public void SetNotLastSecInGame()
    {
        isNeedSendLastSecInGame = false;
    }
}
