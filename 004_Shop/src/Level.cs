/*
 * Runs one level as a chain of stages. SetNewStages resets the flags, places the camera and puts a
 * ball on the first stage. Each time the camera reports Ready, the stage at stageIndex is offered
 * through OnNextStageReady and a shot is allowed. A shot from BezieControll launches the ball,
 * possibly after tutorial pop-ups or a pop-up queue check. A ball that stops either starts menu
 * aiming, respawns on shot-counting stages or ends in the out-of-border path, while completed
 * stages advance stageIndex until the level completes. Handlers on static events are added in
 * Awake and removed in OnDestroy, so each live Level instance receives every stage's events.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Firebase.Analytics;
using UnityEngine;
using UnityEngine.Serialization;

public partial class Level : MonoBehaviour
{
    public static event Action<int> OnStageCompleted;
    public static event Action<Stage> OnNextStageReady;
    public static event Action OnGameStart;
    public static event Action<Ball> OnBallCreated;
    public static event Action OnLevelLosed;
    public static event Action OnMenuAimingStopped;
    public static event Action OnBallOutOfBorder;
    /// <summary>
    /// Unlike the static events, this one is per instance, and it carries specialLevelCoinsReward
    /// rather than levelCoinsReward.
    /// </summary>
    public event Action<LevelType, int> OnLevelComplete;

    public StageType LevelLocationType => StageType.Level;
    public int LevelCoinsReward => levelCoinsReward;
    private bool IsBonusLevel => currentLevelType == LevelType.Bonus;
    private bool IsChallengeLevel => currentLevelType == LevelType.Challenge;
    /// <summary>
    /// Tests the type of the current stage object, not currentLevelType; when no current stage
    /// exists both tests are false.
    /// </summary>
    private bool IsShotCountingStage => CurrentStage is ChallengeStage || CurrentStage is BonusStage;

    public float CurrentLevelProgress
    {
        get
        {
            // The getter also stores its result in levprog. Stage_OnStageCompleted reads it after
            // incrementing stageIndex, so finishing list position 0 of 5 stages gives (1+1)/5 =
            // 0.4, and finishing position 4 gives 6/5 = 1.2.
            levprog = (float)(stageIndex + 1) / currentStages.Count;
            return levprog;
        }
    }

    /// <summary>
    /// True only after the final stage has been completed and stageIndex has moved past it: with 3
    /// stages, at stageIndex 3, not while stage 3 is played.
    /// </summary>
    public bool IsLastStage => currentStages != null && stageIndex >= currentStages.Count;
    public int CurrentStageNumber => stageIndex + 1;
    public int StagesCount => currentStages != null ? currentStages.Count : 0;
    public StageType StagesType => CurrentStage != null ? CurrentStage.Type : StageType.Simple;
    public int CurrentStageNumberForLabel => CurrentStageNumber;
    public int StageCountForLabel => StagesCount;
    /// <summary>
    /// Returns null once stageIndex has passed the end of the list, so callers of StagesType get
    /// Simple then.
    /// </summary>
    public Stage CurrentStage => currentStages != null && stageIndex < currentStages.Count ? currentStages[stageIndex] : null;
    public List<Stage> Stages => currentStages;
    /// <summary>
    /// Only LoseLevel changes it, and SetNewStages does not reset it, so it counts losses across
    /// all levels played by this object.
    /// </summary>
    public int LevelLoseCount { get; private set; }

    /// <summary>
    /// Written on every read of CurrentLevelProgress.
    /// </summary>
    public float levprog;
    [SerializeField] private PlayerAnimation playerAnimationPrefab;
    [SerializeField] private float minYPosition;    
    [SerializeField] private float minXPosition;
    [SerializeField] private float maxXPosition;
    [SerializeField] private float delayForNexStage;
    [SerializeField] private Aim aim;
    /// <summary>
    /// Values saved under the old field name rewardedCoinsCount still load into this field; the
    /// private rewardedCoinsCount below is a separate runtime counter.
    /// </summary>
    [FormerlySerializedAs("rewardedCoinsCount")][SerializeField] private int levelCoinsReward;
    [SerializeField] private int specialLevelCoinsReward;

    private List<Stage> currentStages;
    private Ball ball;
    private PlayerAnimation playerAnimation;
    private bool isShotAvailable;
    private bool isStageCompleted;
    private bool isAimingStarted;
    /// <summary>
    /// Runtime sum of stage rewards and collected coins, reset to 0 by SetNewStages.
    /// </summary>
    private int rewardedCoinsCount;
    private bool isPlayerOnBegin;
    private bool isCameraReady;
    private int stageIndex;
    private bool isGameStarted;
    /// <summary>
    /// True only while a skin change repositions the new ball, so any stop reported in that window
    /// is ignored by Ball_OnBallStopped.
    /// </summary>
    private bool isBallNotInGame;
    private LevelType currentLevelType;
    /// <summary>
    /// A fresh Guid for each created ball, handed to Ball.Initialize.
    /// </summary>
    private string ballChekerId;

    public void SetNewStages(List<Stage> stages, LevelType levelType)
    {
        
        // All flags are reset before the old level is cleared, so stale completion or aiming state
        // cannot leak into the new stages.
        currentLevelType = levelType;
        isStageCompleted = false;
        isShotAvailable = false;
        isGameStarted = false;
        isPlayerOnBegin = false;
        isCameraReady = false;
        isAimingStarted = false;
        isBallNotInGame = false;
        rewardedCoinsCount = 0;

        // ClearLevel needs the previous list and ball, so on the first call, when there is
        // neither, it is skipped.
        if (currentStages != null && currentStages.Count > 0)
            ClearLevel();

        stageIndex = 0;
        currentStages = stages;

        // The first stage is looked up by its StageIndex value, while CreateBall below uses list
        // position 0. Find gives null if no stage has StageIndex 0.
        Stage firstStage = currentStages.Find(x => x.StageIndex == 0);

        CameraFollower.Instance.SetInitialPosition(firstStage);

        CreateBall(LevelManager.Instance.Content.GetBall(), 0, true);
        ball.AddToCameraTarget();
        ball.SetInitialPosition();
    }

    /// <summary>
    /// Requires a non-null ball. It calls End on every stage before requesting any Destroy, and
    /// leaves currentStages and stageIndex untouched; Destroy takes effect at the end of the frame.
    /// </summary>
    public void ClearLevel()
    {
        currentStages.ForEach(x => x.End());

        for (int i = 0; i < currentStages.Count; i++)
        {
            Destroy(currentStages[i].gameObject);
        }

        ball.Remove();
    }

    /// <summary>
    /// Tears the running level down: its stages, its ball and the kicker.
    /// </summary>
    public void DestroyCurrentLevel()
    {
        if (currentStages != null && currentStages.Count > 0)
            ClearLevel();
        // With the list null, CurrentStage and StagesCount fall back to their defaults and a
        // repeated call skips ClearLevel.
        currentStages = null;

        if (playerAnimation != null)
        {
            // Destroy waits for the frame's end: detached, the kicker is not copied with this
            // level object.
            playerAnimation.transform.SetParent(null);
            Destroy(playerAnimation.gameObject);
        }
    }

    /// <summary>
    /// Shows again the children hidden when this level object was cloned for the next level.
    /// </summary>
    public void UnpackAll()
    {
        foreach (Transform child in transform)
            child.gameObject.SetActive(true);
    }

    /// <summary>
    /// A coin of this level's reward starts to fly; the wallet is credited as it lands
    /// (UiManager.StartCoinAnimation), so nothing is added here.
    /// </summary>
    public void Rewarded(int coinsCount)
    {
    }

    /// <summary>
    /// Sends the level's match event (level, stage and loss count) to analytics, then goes on.
    /// </summary>
    public void SetLevelsDataToFirebase(LevelDataAnalyticsManager.MatchEvent matchEvent, Action onSent)
    {
        // The event name is the enum member's name. stage is the 1-based CurrentStageNumber.
        // onSent runs right after the call returns, not on delivery.
        FirebaseAnalytics.LogEvent(matchEvent.ToString(),
            new Parameter("level_type", currentLevelType.ToString()),
            new Parameter("stage", CurrentStageNumber),
            new Parameter("lose_count", LevelLoseCount));
        onSent?.Invoke();
    }

    private void Awake()
    {
        // Every subscription here has a matching removal in OnDestroy; the skin event belongs to
        // the current Profile instance, not to a static class.
        CameraFollower.OnCameraStateChanged += CameraFollower_OnCameraStateChanged;
        Stage.OnStageCompleted += Stage_OnStageCompleted;
        BezieControll.OnShot += BezieControll_OnShot;
        BezieControll.OnBallDrag += BezieControll_OnBallDrag;
        Generator.OnStageReset += Generator_OnStageReset;
        BonusStage.OnNeedResetLevel += BonusStage_OnNeedResetLevel;
        // Bonus and challenge reset requests share one handler, which filters by stage membership.
        ChallengeStage.OnNeedResetLevel += BonusStage_OnNeedResetLevel;
        Stage.OnStageLose += StageOnStageLose;
        Stage.OnCoinsCollected += Stage_OnCoinsCollected;
        ProfilesFacade.Instance.Profile.OnBallSkinUpdated += UserProfileModel_OnBallSkinUpdated;
    }

    /// <summary>
    /// A challenge stage loses at once and takes 200 hard coins. Otherwise a wallet of at least 200
    /// with the remind flag clear gets the peek-shot screen once, and its callback takes the 200
    /// and clears the flag. Any other case loses and takes 200, e.g. a wallet of 150 reaches
    /// LoseLevel and AddCoins(-200).
    /// </summary>
    private void StageOnStageLose(Stage stage)
    {
        if (stage.IsChallengeStage)
        {
            LoseLevel();
            CurrencyWalletModel.Instance.AddCoins(Currency.Hard, -200);
        }
        else
        {
            if (CurrencyWalletModel.Instance.CoinsCount >= 200 && !ProfilesFacade.Instance.CurrentUser.IsSdogRemindLoseSeen)
            {
                ProfilesFacade.Instance.CurrentUser.IsSdogRemindLoseSeen = true;

                FirebaseAnalytics.LogEvent("level_lose_menu", "level_type", currentLevelType.ToString());

                UIManager.Instance.ShowPeekShotScreen(UIManager.ScreenError, LevelType.Game, () =>
                {
                    CurrencyWalletModel.Instance.AddCoins(Currency.Hard, -200);
                    // Clearing the flag after paying lets the next lose offer the screen again.
                    ProfilesFacade.Instance.CurrentUser.IsSdogRemindLoseSeen = false;
                });
            }
            else
            {
               LoseLevel();
               CurrencyWalletModel.Instance.AddCoins(Currency.Hard, -200);
            }
        }
    }

    public void OnDestroy()
    {
        CameraFollower.OnCameraStateChanged -= CameraFollower_OnCameraStateChanged;
        Stage.OnStageCompleted -= Stage_OnStageCompleted;
        // Only the current ball is unsubscribed here.
        if (ball != null)
            ball.OnBallStopped -= Ball_OnBallStopped;
        BezieControll.OnShot -= BezieControll_OnShot;
        BezieControll.OnBallDrag -= BezieControll_OnBallDrag;
        Generator.OnStageReset -= Generator_OnStageReset;
        BonusStage.OnNeedResetLevel -= BonusStage_OnNeedResetLevel;
        ChallengeStage.OnNeedResetLevel -= BonusStage_OnNeedResetLevel;
        Stage.OnStageLose -= StageOnStageLose;
        Stage.OnCoinsCollected -= Stage_OnCoinsCollected;
        ProfilesFacade.Instance.Profile.OnBallSkinUpdated -= UserProfileModel_OnBallSkinUpdated;
    }

    private void Update()
    {
        if (IsLastStage && Application.isEditor)
        {
            currentStages[stageIndex].TestGetCoins();
        }
    }

    /// <summary>
    /// Performs the same teardown as ClearLevel, leaving currentStages and stageIndex as they are.
    /// </summary>
    public void LevelReborned()
    {
        currentStages.ForEach(x => x.End());

        for (int i = 0; i < currentStages.Count; i++)
        {
            Destroy(currentStages[i].gameObject);
        }

        ball.Remove();
    }

    private void CameraFollower_OnCameraStateChanged(CameraState currentState, CameraState lastState)
    {
        if (currentState == CameraState.Ready)
        {
            isCameraReady = true;

            Stage nextStage = null;

            // isPlayerOnBegin is cleared only by SetNewStages, so the kicker is created on the
            // first Ready of each level and later Ready events skip this block.
            if (stageIndex == 0 && !isPlayerOnBegin)
            {
                // A level built over the one before (a challenge started from the menu) replaces
                // its kicker.
                if (playerAnimation != null)
                    Destroy(playerAnimation.gameObject);
                playerAnimation = Instantiate(playerAnimationPrefab, playerAnimationPrefab.transform.position, Quaternion.identity, transform);
                isPlayerOnBegin = true;
                playerAnimation.PlayAnimationForBeginning();
                nextStage = currentStages[stageIndex];
            }

            if (stageIndex >= 0)
            {
                // After the first call, the stage offered is the one at stageIndex, which a
                // completed stage has already moved on.
                if (nextStage == null)
                    nextStage = currentStages[stageIndex];

                OnNextStageReady?.Invoke(nextStage);

                if (!isCameraReady)
                    return;

                // A shot is granted only here, and each shot clears it again, so one camera Ready
                // allows one shot.
                isShotAvailable = true;
                isCameraReady = false;
            }
        }
    }

    /// <summary>
    /// stageIndex is incremented first, so the progress value and IsLastStage both see the
    /// completed stage as passed. With 4 stages, finishing list position 3 makes stageIndex 4,
    /// IsLastStage true, and the level completes.
    /// </summary>
    private void Stage_OnStageCompleted(Stage stage)
    {
        stageIndex++;
        rewardedCoinsCount += stage.RewardedCoinsCount;
        OnStageCompleted?.Invoke(CurrentLevelProgress.RoundWithMax(1));

        if (!IsBonusLevel && !IsChallengeLevel)
        {
            // The target is one less than the completed stage's StageIndex, so completing
            // StageIndex 0 passes -1.
            PassengerController.Instance.SetPassengersTarget(stage.StageIndex - 1);
        }

        if (stage.Type != StageType.Level && !IsLastStage)
        {
            // CreateBall receives stage.StageIndex + 1 as a list position, so the ball lands on
            // the next stage only when StageIndex matches the list position.
            SetBallOnNewStage(stage);
        }

        if (IsLastStage)
        {
            if (!IsBonusLevel && !IsChallengeLevel)
            {
                // The level completes only on regular levels, once its last stage is finished.
                CompleteLevel();
                WalledPassengersController.Instance.StageCompleted();
            }
            else if (!isStageCompleted)
            {
                // A bonus or challenge level ends with its last stage as well.
                CompleteLevel();
            }
        }
    }

    private void BezieControll_OnShot(bool isAvailable, BezieCurve curve)
    {
        if (isAvailable && isShotAvailable)
        {
            // Deferred as a callback so the tutorial or the pop-up queue decides when the ball
            // flies. The first shot of a level raises OnGameStart. Force uses the aim direction
            // and the Constants.StageMaxValues entry for the current stage's type.
            TweenCallback shoot = () =>
            {
                isShotAvailable = false;
                if (!isGameStarted)
                {
                    isGameStarted = true;
                    OnGameStart?.Invoke();
                }
                ball.AddForceToBall(aim.transform.forward.normalized,
                    Constants.StageMaxValues[currentStages[stageIndex].Type]);
                if (aim != null)
                    aim.DisableAim();

                CameraFollower.Instance.ChangeState(CameraState.InGame);

                if (currentStages[stageIndex].Type == StageType.Finish)
                {
                    playerAnimation.PlayBeginningAnimation();
                }
            };

            ProfileUser profile = ProfilesFacade.Instance.CurrentUser;

            // The flag is saved before the pop-ups appear, so each profile sees this tutorial
            // once; shoot is the second pop-up's callback, so the ball flies only after both.
            if (!profile.IsShotCompletedTutorialSeen)
            {
                profile.IsShotCompletedTutorialSeen = true;

                UIManager.Instance.ShowPopUpTutorialScreen(ShootCompletedTutorial.FirstShot, Language.TutorialFirstShotMessage,
                    -280f, Quaternion.Euler(0, 0, -45), PopUpTutorialTarget.BezieShootButton, () =>
                    {
                        UIManager.Instance.ShowPopUpTutorialScreen(ShootCompletedTutorial.HowSwipeWorks,
                            Language.TutorialHowSwipeWorksMessage, 250f, Quaternion.identity,
                            PopUpTutorialTarget.TutorialScreen, shoot);
                    });
            }
            else
            {
                // Otherwise the shot is handed to the pop-up queue check for the current screen,
                // which calls shoot back.
                ConstractorOfPopUps.Instance.CheckQueue(ConstractorOfPopUps.Instance.CurrentScreenName, shoot);
            }
        }
    }

    /// <summary>
    /// The first stop after SetNewStages only signals menu aiming. Later stops during play respawn
    /// the ball on shot-counting stages and go to BallOutBorders elsewhere. Once the level is won
    /// or lost, isStageCompleted makes every stop a no-op.
    /// </summary>
    private void Ball_OnBallStopped()
    {
        if (!isStageCompleted && !isBallNotInGame && !isAimingStarted)
        {
            isAimingStarted = true;
            OnMenuAimingStopped?.Invoke();
            return;
        }

        if (!isBallNotInGame && !isStageCompleted)
        {
            // Bonus and challenge stages count their own shots: the next ball waits at the spot.
            if (IsShotCountingStage)
            {
                SetBallOnCurrentStage();
                return;
            }

            BallOutBorders();
        }

    }

    private void BezieControll_OnBallDrag(bool isAvailable, BezieCurve curve)
    {
        if (isAvailable)
        {
            if (aim != null)
                aim.UpdateAim(curve);
            // The camera frames the ball, both curve end points and the last bounce, so the whole
            // predicted path stays in view while dragging.
            CameraFollower.Instance.SetCameraOnTarget(new List<Transform>() 
                {ball.transform, curve.firstCurvePoint,curve.lastCurvePoint, curve.LastBounce});
        }
    }

    private void CompleteLevel()
    {
        isGameStarted = false;
        isStageCompleted = true;
        // DOTween.KillAll stops every running tween in the scene, including the delayed SetBall
        // started on a skin change.
        DOTween.KillAll();

        OnLevelComplete?.Invoke(currentLevelType, specialLevelCoinsReward);
    }

    private void BallOutBorders()
    {
        // Uses the same 200-coin and remind-flag test as a stage lose, but removes the ball and
        // raises OnBallOutOfBorder instead of losing. Neither branch here takes coins.
        if (CurrencyWalletModel.Instance.CoinsCount >= 200 && !ProfilesFacade.Instance.CurrentUser.IsSdogRemindLoseSeen)
        {
            ProfilesFacade.Instance.CurrentUser.IsSdogRemindLoseSeen = true;
            ball.Remove();
            OnBallOutOfBorder?.Invoke();

            Debug.LogWarning("Ball Out of Boarder");
        }
        else
        {
            LoseLevel();
        }
    }

    /// <summary>
    /// Setting isStageCompleted makes later ball stops ignored and blocks CompleteLevel on bonus
    /// and challenge levels. Coin deductions are left to callers.
    /// </summary>
    private void LoseLevel()
    {
        isGameStarted = false;
        isStageCompleted = true;
        LevelLoseCount++;
        Debug.LogWarning("Ban! Level Completed");

        OnLevelLosed?.Invoke();
    }   

    private void Generator_OnStageReset(Stage newStage)
    {
    }

    /// <summary>
    /// A bonus or challenge stage that has used up its shots ends its level.
    /// </summary>
    private void BonusStage_OnNeedResetLevel(Stage stage)
    {
        // The reset events are static and shared by every Level, so the Contains check limits this
        // to stages of this level.
        if (currentStages != null && currentStages.Contains(stage) && !isStageCompleted)
            CompleteLevel();
    }

    private void Stage_OnCoinsCollected(int coinsCount)
    {
        // Each collection adds two beyond the count: collecting 3 coins adds 5.
        rewardedCoinsCount += coinsCount + 2;
    }

    private void UserProfileModel_OnBallSkinUpdated(string skinId)
    {
        ball.Remove();
        // CreateBall is given position 0, so the ball is initialised on the first stage's spot;
        // the delayed SetBall below then hands it to the stage at stageIndex.
        CreateBall(LevelManager.Instance.Content.GetBall(), 0, true);
        ball.AddToCameraTarget();
        isBallNotInGame = true;
        ball.SetInitialPosition();
        isBallNotInGame = false;

        playerAnimation.ChangeBallOnPlayerHand();

        BallHudView.ChangeBallSprite?.Invoke();
        // Runs 0.5 seconds later as a tween, so a CompleteLevel inside that window cancels it
        // through DOTween.KillAll.
        DOVirtual.DelayedCall(0.5f, () => currentStages[stageIndex].SetBall(ball));
    }

    private void CreateBall(Ball ballPrefab, int stageIndex, bool isForce)
    {
        // The ball spawns 5 units behind its stage's BallPosition along the z axis and is parented
        // to the level, so Destroy on the level takes it too.
        ball = Instantiate(ballPrefab, currentStages[stageIndex].BallPosition - Vector3.forward * 5, transform.localRotation, transform);
        ball.name = ball.name.Replace("(Clone)", "");

        ballChekerId = Guid.NewGuid().ToString();

        ball.Initialize(currentStages[stageIndex].BallPosition, currentStages[stageIndex].transform, ballChekerId);
        currentStages[stageIndex].SetBall(ball);
        CameraFollower.Instance.UpdateStageTarget(currentStages[stageIndex]);
        OnBallCreated?.Invoke(ball);
        
        // The stop handler is attached after OnBallCreated subscribers have run.
        ball.OnBallStopped += Ball_OnBallStopped;
    }

    private void SetBallOnCurrentStage()
    {
        ball.Remove();
        CreateBall(LevelManager.Instance.Content.GetBall(), stageIndex, false);
        // Returning the camera to Ready lets the camera handler offer the stage and grant the next
        // shot.
        CameraFollower.Instance.ChangeState(CameraState.Ready);
    }

    private void SetBallOnNewStage(Stage stage)
    {
        ball.Remove();

        CreateBall(LevelManager.Instance.Content.GetBall(), stage.StageIndex + 1, false);

        for (int i = 0; i < ball.CurrentTrail.TrailsRenderer.Count; i++)
        {
            // Each trail on the new ball is matched to a prefab in AllTrails by name; Find yields
            // null when no name matches.
            TrailRenderer trailPrefab = LevelManager.Instance.Content.AllTrails.Find(x => x.name == ball.CurrentTrail.TrailsRenderer[i].name);
            ball.CurrentTrail.SetTrailAfterBall(trailPrefab);
        }

        // The switch tests the type of the completed stage, not the stage the new ball sits on.
        switch (stage.Type)
        {
            case StageType.Cactus:
            case StageType.Bonus:
            case StageType.Finish:
            case StageType.RandomLevel:
            case StageType.Special:
                ball.SetNoForceTrajectory();
                break;
        }

        CameraFollower.Instance.ChangeState(CameraState.Ready);
    }
}
