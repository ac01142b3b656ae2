/*
 * Completes the mission when a level is finished without a reborn, and only in levels created
 * while StateController.MaxLevel is 1. Each created level re-arms the flag from that check, a
 * reborn clears it, and a completion uses it up.
 */
using System.Collections.Generic;
using UnityEngine;

public class CompleteLevelWithFirstTime : BaseMission
{
    private bool canCompleteMission;

    private void Start()
    {
        // Armed until the first level is created, so a level completed before that counts.
        canCompleteMission = true;

        LevelManager.OnLevelCreated += LevelManagerOnLevelCreated;
        LevelManager.OnLevelCompleted += LevelManagerOnLevelCompleted;
        DeadScreen.OnReborn += DeadScreenOnReborn;
    }

    private void OnDestroy()
    {
        LevelManager.OnLevelCreated -= LevelManagerOnLevelCreated;
        LevelManager.OnLevelCompleted -= LevelManagerOnLevelCompleted;
        DeadScreen.OnReborn -= DeadScreenOnReborn;
    }

    private void LevelManagerOnLevelCreated(List<Stage> stages)
    {
        canCompleteMission = StateController.MaxLevel == 1;
    }

    private void LevelManagerOnLevelCompleted(LevelType type)
    {
        if (canCompleteMission)
        {
            Progress = 1;
            canCompleteMission = false;
        }
    }

    private void DeadScreenOnReborn()
    {
        canCompleteMission = false;
    }
}
