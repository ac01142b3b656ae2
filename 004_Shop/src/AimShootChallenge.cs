using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Counts hits on its target circles. The stage completes once every target is hit, not when shots
/// run out.
/// </summary>
public class AimShootChallenge : ChallengeStage
{
	[SerializeField]
	private List<TargetCircle> targetList;

	private int targetsCount;

	private int currentTargetsCount;

	private bool isCollisionInTarget;

	public static event Action OnAimTargetsCountChanged;

	public int TargetsCount
	{
		get
		{
			return targetsCount;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		_visuals.SetActive(false);
	}

	protected void Start()
	{
		for (int i = 0; i < targetList.Count; i++)
		{
			targetList[i].OnTargetCollision += TargetOnTargetCollision;
		}
		// Fixed at Start, so targets added to targetList later are not counted.
		targetsCount = targetList.Count;
	}

	private void TargetOnTargetCollision()
	{
		// Only the first hit of a shot is counted; CheckStageOnComplete clears the flag for the next
		// shot. The event below still fires on every hit.
		if (!isCollisionInTarget)
		{
			currentTargetsCount++;
			DisplaySettingsManager.Instance.ShowImageAggroCounter(currentTargetsCount, targetsCount);
			if (Taptic.IsEnabled)
			{
				Taptic.Selection();
			}
		}
		isCollisionInTarget = true;
		if (OnAimTargetsCountChanged != null)
		{
			OnAimTargetsCountChanged();
		}
	}

	protected override void CheckStageOnComplete()
	{
		// The next shot may count a target again.
		isCollisionInTarget = false;
		if (currentTargetsCount >= targetsCount)
		{
			StageCompleted();
		}
		else
		{
			// Remaining shots never exceed the targets not yet hit, e.g. 5 targets with 3 hit
			// leaves at most shotCount 2; a miss uses one up.
			shotCount = Mathf.Min(shotCount, targetsCount - currentTargetsCount);
		}
	}

	public override void FILL_LIST_DEBUG()
	{
		targetList = new List<TargetCircle>(GetComponentsInChildren<TargetCircle>());
	}
}
