/*
 * Progress bar for a sequence challenge. One marker is created per level stage when the level's UI
 * is built. Completions fill markers in order through completedStagesCount, and each reset request
 * from a challenge stage resets one marker and moves that count by one.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UsualSequenceChallengeStages : StagesBar
{
    private int completedStagesCount;

    public override void SubscribeOnEvents()
    {
        base.SubscribeOnEvents();
        ChallengeStage.OnNeedResetLevel += ChallengeStageOnNeedResetLevel;
        UiManager.OnUiForCreatedLevelCreated += UiManagerOnUiForCreatedLevelCreated;
    }

    private void ChallengeStageOnNeedResetLevel(Stage stage)
    {
        // An inactive marker at the count, such as a ScaledStageImage hidden after its Fill
        // animation, is reset and the count moves forward; otherwise the previous marker is reset
        // and the count steps back.
        if (!existedStages[completedStagesCount].gameObject.activeSelf)
        {
            existedStages[completedStagesCount].Reset();
            completedStagesCount++;
        }
        else
        {
            existedStages[completedStagesCount - 1].Reset();
            completedStagesCount--;
        }
        
        // Completion is tracked only once a reset has added this handler, once however many resets.
        Level.OnStageCompleted -= LevelOnStageCompleted;
        Level.OnStageCompleted += LevelOnStageCompleted;
    }

    public override void UnsubscribeOnEvents()
    {
        base.UnsubscribeOnEvents();
        ChallengeStage.OnNeedResetLevel -= ChallengeStageOnNeedResetLevel;
        UiManager.OnUiForCreatedLevelCreated -= UiManagerOnUiForCreatedLevelCreated;
        Level.OnStageCompleted -= LevelOnStageCompleted;
    }
    
    private void UiManagerOnUiForCreatedLevelCreated(List<Stage> stages)
    {
        var stagesCount = stages.Count;

        for (int i = 0; i < stagesCount; i++)
        {
            CreateStageImage();
        }
    }

    private void LevelOnStageCompleted(int stageNumber)
    {
        existedStages[completedStagesCount].Fill();
        completedStagesCount++;
    }
}
