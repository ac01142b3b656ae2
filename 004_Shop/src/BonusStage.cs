/*
 * Runs a bonus stage with a fixed number of shots. Each ball stop or miss counts one shot, updates
 * the energy indicator and may request a level reset once exactly shotsCount shots are counted.
 * Collected coins add to a running total that the first stop may report through OnBonusGoal, and
 * CheckStage marks the stage complete.
 */
using System;
using UnityEngine;

public class BonusStage : Stage
{
	[SerializeField]
	private int shotsCount;

	[SerializeField]
	private int coinsCountForGoal;

	private int currentShotsCount;

	private int addedCoinsFor1Time;

	private bool isEventSend;

	public static event Action<Stage> OnNeedResetLevel;

	public static event Action OnShot;

	public static event Action<Vector3, int> OnBonusGoal;

	protected override void Awake()
	{
		base.Awake();
		_visuals.SetActive(false);
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (ball)
		{
			ball.BallPhysics.OnBallStopped -= BallPhysics_OnBallStopped;
			ball.OnBallMissStage -= Ball_OnBallMissStage;
		}
	}

	public override void SetBall(Ball ball)
	{
		base.SetBall(ball);
		ball.BallPhysics.OnBallStopped += BallPhysics_OnBallStopped;
		ball.OnBallMissStage += Ball_OnBallMissStage;
	}

	private void BallPhysics_OnBallStopped()
	{
		if (OnBonusGoal != null && !isEventSend)
		{
			// Pays the total only when shotsCount-2 shots are already counted, e.g. with 3 shots
			// only when one is counted; otherwise it reports 0.
			OnBonusGoal(ball.transform.position, addedCoinsFor1Time * ((currentShotsCount + 1 == shotsCount - 1) ? 1 : 0));
		}
		currentShotsCount++;
		// Shows shots left plus one: with 3 shots and 1 counted, it shows 3.
		DisplaySettingsManager.Instance.ShowEnergyLimitIndicator(coinsCountForGoal, shotsCount - currentShotsCount + 1);
		isEventSend = true;
		if (OnShot != null)
		{
			OnShot();
		}
		TryResetLevel();
	}

	private void Ball_OnBallMissStage()
	{
		currentShotsCount++;
		DisplaySettingsManager.Instance.ShowEnergyLimitIndicator(coinsCountForGoal, shotsCount - currentShotsCount + 1);
		if (OnShot != null)
		{
			OnShot();
		}
		TryResetLevel();
	}

	protected override void FootballGoals_OnGoal(Vector3 position)
	{
		// A goal blocks later OnBonusGoal reports and tries a reset only the first time.
		if (!isEventSend)
		{
			isEventSend = true;
			TryResetLevel();
		}
	}

	protected override void Coin_OnCoinCollected(Coin coin)
	{
		addedCoinsFor1Time += coin.AddedCoinsCount;
	}

	private void TryResetLevel()
	{
		// Equality, not >=, so the reset fires once, when exactly shotsCount shots are counted
		// (the ball laid on its spot is no shot).
		if (currentShotsCount == shotsCount && ball.IsPositionOnStage() && OnNeedResetLevel != null)
		{
			OnNeedResetLevel(this);
		}
	}

	public void CheckStage()
	{
		if (base.State == WorldPartState.HalfToComplete || base.State == WorldPartState.Passed || base.State == WorldPartState.New)
		{
			base.State = WorldPartState.Complete;
			LevelCompletedHandler.OnWorldPartPassed(this);
			StageCompleted();
		}
	}
}
