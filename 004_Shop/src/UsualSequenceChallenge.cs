/*
 * A ChallengeStage whose Awake, completion check and goal handler only call the base versions, so
 * it acts as a plain ChallengeStage.
 */
using DG.Tweening;
using UnityEngine;

public class UsualSequenceChallenge : ChallengeStage
{
	bool isGoal;
	
	// Override
	protected override void Awake()
	{
		base.Awake();
	}

	// Override
	protected override void CheckStageOnComplete()
	{
		base.CheckStageOnComplete();
	}

	// Override
	protected override void FootballGoals_OnGoal(Vector3 position)
	{
		base.FootballGoals_OnGoal(position);
	}
}
