/*
 * Fills the bar's stage images in order as the human shoot challenge reports changes in its human
 * count. On level UI creation it finds the HumanShootChallenge stage and subscribes to that
 * instance's event. It also subscribes to the static shot-count and reborn events, whose handlers
 * here do nothing. Unsubscribing removes all of these, and removes the instance handler only when
 * a challenge was found.
 */
using System.Collections.Generic;
using UnityEngine;

public class HumanChallengeStages : StagesBar
{
    private int lastFilledImage;
    private HumanShootChallenge humanShootChallenge;
    public override void SubscribeOnEvents()
    {
        base.SubscribeOnEvents();
        UiManager.OnUiForCreatedLevelCreated += UiManagerOnUiForCreatedLevelCreated;
    }

    public override void UnsubscribeOnEvents()
    {
        base.UnsubscribeOnEvents();
        UiManager.OnUiForCreatedLevelCreated -= UiManagerOnUiForCreatedLevelCreated;
        if (humanShootChallenge != null)
        {
            humanShootChallenge.HumanCountChanged -= HumanShootChallengeOnHumanCountChanged;
        }
        ChallengeStage.OnShotsCountChanged -= ChallengeStageOnShotsCountChanged;
        DeadScreen.OnReborn -= DeadScreenOnReborn;
    }
    
    private void UiManagerOnUiForCreatedLevelCreated(List<Stage> stages)
    {
        humanShootChallenge = stages.Find(stage => stage is HumanShootChallenge) as HumanShootChallenge;
        humanShootChallenge.HumanCountChanged += HumanShootChallengeOnHumanCountChanged;
        // The static events are removed before being added, so repeated level creation leaves one
        // subscription each; the instance event is added without a prior removal.
        ChallengeStage.OnShotsCountChanged -= ChallengeStageOnShotsCountChanged;
        ChallengeStage.OnShotsCountChanged += ChallengeStageOnShotsCountChanged;
        DeadScreen.OnReborn -= DeadScreenOnReborn;
        DeadScreen.OnReborn += DeadScreenOnReborn;
    }

    private void HumanShootChallengeOnHumanCountChanged()
    {
        existedStages[lastFilledImage].Fill();
        lastFilledImage++;
    }

    private void ChallengeStageOnShotsCountChanged(int count)
    {
    }

    private void DeadScreenOnReborn()
    {
    }
}
