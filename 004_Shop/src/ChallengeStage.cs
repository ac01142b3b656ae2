/*
 * Runs a stage limited to shotCount shots. Ball.OnShot marks a shot pending, and the next ball
 * stop spends it and lets CheckStageOnComplete, which subclasses override, decide completion, with
 * StageLose once shots run out first. OnNeedResetLevel is raised directly when the ball leaves the
 * level, and otherwise through TryResetLevel.
 */
using System;
using UnityEngine;

public class ChallengeStage : Stage
{
	[SerializeField]
	protected int shotCount;

	private bool isEventSend;

	[SerializeField]
	private TrampolineChecker stageCheckerOnTrampoline;

	protected bool isShot;

	public static event Action<int> OnShotsCountChanged;

	public static event Action<Stage> OnNeedResetLevel;

	public int ShotCount
	{
		get
		{
			return shotCount;
		}
	}

	public ChallengeType ChallengeType
	{
		get;
		protected set;
	}

	protected override void Awake()
	{
		base.Awake();
		DeadScreen.OnReborn += DeadScreenOnReborn;
		_visuals.SetActive(false);
		// A ball out of the level's borders asks for a reset.
		Level.OnBallOutOfBorder += LevelOnBallOutOfBorder;
	}

	private void LevelOnBallOutOfBorder()
	{
		if (OnNeedResetLevel != null)
		{
			OnNeedResetLevel(this);
		}
	}

	protected override void OnBallOnNewStage(Stage stage)
	{
	}

	private void DeadScreenOnReborn()
	{
		if (base.State == WorldPartState.HalfToComplete || base.State == WorldPartState.Passed)
		{
			TryResetLevel();
		}
	}

	protected override void FootballGoals_OnGoal(Vector3 position)
	{
		if (!isEventSend)
		{
			isEventSend = true;
			TryResetLevel();
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		Level.OnBallOutOfBorder -= LevelOnBallOutOfBorder;
		if (ball)
		{
			ball.BallPhysics.OnBallStopped -= BallPhysics_OnBallStopped;
			Ball.OnShot -= Ball_OnShot;
		}
		DeadScreen.OnReborn -= DeadScreenOnReborn;
	}

	public override void SetBall(Ball ball)
	{
		base.SetBall(ball);
		ball.BallPhysics.OnBallStopped += BallPhysics_OnBallStopped;
		Ball.OnShot += Ball_OnShot;
	}

	protected virtual void BallPhysics_OnBallStopped()
	{
		// A stop without a preceding shot spends nothing.
		if (isShot)
		{
			isShot = false;
			shotCount--;
			CheckStageOnComplete();
			// The shots are used up and the stage is not completed: the challenge is lost.
			if (shotCount <= 0 && !isStageEnd)
			{
				StageLose();
			}
		}
		if (base.State == WorldPartState.New)
		{
			LevelCompletedHandler.DecreaseNotUsedCoins(coinsCount);
		}
	}

	protected virtual void CheckStageOnComplete()
	{
		DisplaySettingsManager.Instance.ShowEnergyLimitIndicator(0, shotCount);
		// The base rule completes the stage when the last shot is spent.
		if (shotCount == 0)
		{
			StageCompleted();
		}
	}

	private void Ball_OnShot()
	{
		isShot = true;
		if (OnShotsCountChanged != null)
		{
			// Reports the count as it will be after this shot; the decrement itself waits for the
			// ball to stop.
			OnShotsCountChanged(shotCount - 1);
		}
	}

	protected override void Coin_OnCoinCollected(Coin coin)
	{
		// A coin this stage does not own, collected while HalfToComplete, tries a reset.
		if (!HasCoin(coin) && base.State == WorldPartState.HalfToComplete)
		{
			TryResetLevel();
		}
	}

	protected void TryResetLevel()
	{
		// Requires every shot spent and the ball back on the stage or on the trampoline checker,
		// which may be unset.
		if ((shotCount == 0 && ball.IsPositionOnStage()) || (shotCount == 0 && stageCheckerOnTrampoline && stageCheckerOnTrampoline.IsBallOnTrampoline()))
		{
			if (OnNeedResetLevel != null)
			{
				OnNeedResetLevel(this);
			}
			// Only a reset lets the next goal try again.
			isEventSend = false;
		}
	}

	public virtual void FILL_LIST_DEBUG()
	{
	}
}
