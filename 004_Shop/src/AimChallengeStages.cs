/*
 * Fills the bar's stage images one at a time as the aim challenge reports a change in its target
 * count. When a level's UI is created, the handler finds the AimShootChallenge stage and
 * subscribes to its static count event. lastFilledImage picks the next image to fill.
 */
using System.Collections.Generic;
using UnityEngine;

public class AimChallengeStages : StagesBar
{
    private int lastFilledImage;
    private AimShootChallenge aimShootChallenge;
    public override void SubscribeOnEvents()
    {
        base.SubscribeOnEvents();
        UiManager.OnUiForCreatedLevelCreated += UiManagerOnUiForCreatedLevelCreated;
    }

    public override void UnsubscribeOnEvents()
    {
        base.UnsubscribeOnEvents();
        UiManager.OnUiForCreatedLevelCreated -= UiManagerOnUiForCreatedLevelCreated;
        AimShootChallenge.OnAimTargetsCountChanged -= AimShootChallengeOnAimTargetsCountChanged;
    }
    
    private void UiManagerOnUiForCreatedLevelCreated(List<Stage> stages)
    {
        aimShootChallenge = stages.Find(stage => stage is AimShootChallenge) as AimShootChallenge;
        // Removing the handler before adding it leaves one subscription, even when levels are
        // created repeatedly.
        AimShootChallenge.OnAimTargetsCountChanged -= AimShootChallengeOnAimTargetsCountChanged;
        AimShootChallenge.OnAimTargetsCountChanged += AimShootChallengeOnAimTargetsCountChanged;
    }

    private void AimShootChallengeOnAimTargetsCountChanged()
    {
        existedStages[lastFilledImage].Fill();
        lastFilledImage++;
    }
}
