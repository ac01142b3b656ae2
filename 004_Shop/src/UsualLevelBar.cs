/*
 * Builds and fills the stage markers of the usual level bar. Start writes the current and next
 * level numbers. When a level's UI is created, markers are laid out vertically between beginStage
 * and endStage in Snowy and Windy modes, and horizontally otherwise. Bonus levels get no markers.
 * Each completed stage fills the marker at its number.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UsualLevelBar : StagesBar
{
    [SerializeField] private float distanceBetweenStages;
    [SerializeField] private BaseStageImage lastStageImage;
    [SerializeField] private RectTransform beginStage;
    [SerializeField] private RectTransform endStage;
    [SerializeField] private float distanceForBorderElements;
    [SerializeField] private Text currentLevelText;
    [SerializeField] private Text nextLevelText;

    private void Start()
    {
        // RankedLevelIndex counts from zero, so index 4 shows 5 and 6.
        int currentLevel = LevelManager.Instance.RankedLevelIndex + 1;
        currentLevelText.text = currentLevel.ToString();
        nextLevelText.text = (currentLevel + 1).ToString();
    }

    public override void SubscribeOnEvents()
    {
        base.SubscribeOnEvents();
        UiManager.OnUiForCreatedLevelCreated += UiManager_OnUiForCreatedLevelCreated;
        Level.OnStageCompleted += Level_OnStageCompleted;
    }

    public override void UnsubscribeOnEvents()
    {
        base.UnsubscribeOnEvents();
        
        UiManager.OnUiForCreatedLevelCreated -= UiManager_OnUiForCreatedLevelCreated;
        Level.OnStageCompleted -= Level_OnStageCompleted;
    }

    private void Level_OnStageCompleted(int stageNumber)
    {
        if (GameData.CurrentGameMode is UsualMode)
        {
            int currentLevel = LevelManager.Instance.RankedLevelIndex + 1;

            // Example: with BonusAfterLevels of 5, level 10 fills nothing; this check applies only
            // in UsualMode.
            if (currentLevel % LevelBalance.BonusAfterLevels == 0)
            {
                return;
            }
        }

        // Stage images are filled in order as stages complete.
        if (stageNumber < existedStages.Count)
        {
            // The markers number one fewer than the stages, so the final stage number has no
            // marker and is ignored.
            existedStages[stageNumber].Fill();
        }
    }

    private void UiManager_OnUiForCreatedLevelCreated(List<Stage> stages)
    {
        int currentLevel = LevelManager.Instance.RankedLevelIndex + 1;

        if (currentLevel % LevelBalance.BonusAfterLevels == 0)
            return;
        
        if (GameData.CurrentGameMode is SnowyMode or WindyMode)
        {
            // This local shadows the serialized distanceBetweenStages field.
            var distanceBetweenStages = endStage.anchoredPosition.y -
                                        beginStage.anchoredPosition.y;

            var difference = distanceBetweenStages / LevelBalance.WindyAndSnowyLevelStageCount;

            // Example: a span of 300 and 4 stages give a difference of 75. beginStage moves up 75,
            // and markers land 75, 150 and 225 above the old start. beginStage stays moved for any
            // later level creation.
            int step = (int)difference;
            
            for (int i = 0; i < LevelBalance.WindyAndSnowyLevelStageCount - 1; i++)
            {
                if (i is 0)
                {
                    beginStage.anchoredPosition = 
                        new Vector2(beginStage.anchoredPosition.x, beginStage.anchoredPosition.y + step);
                    
                    CreateStageImage().GetComponent<RectTransform>().anchoredPosition =
                        beginStage.anchoredPosition;
                    
                    continue;
                }
                
                var bar = CreateStageImage();
                
                var rectTransform = bar.GetComponent<RectTransform>();
                
                rectTransform.anchoredPosition = new Vector2(beginStage.anchoredPosition.x,
                    beginStage.anchoredPosition.y + difference * i);
            }
        }
        else
        {
            // Markers per screen: Screen.width divided by the sum of the two anchored X values,
            // rounded.
            var maximumItemsCountInOneComponent = Mathf.RoundToInt(
                Screen.width / 
                (beginStage.anchoredPosition.x + endStage.anchoredPosition.x));

            distanceBetweenStages = beginStage.anchoredPosition.x - endStage.anchoredPosition.x;
            
            distanceBetweenStages = Mathf.Abs(distanceBetweenStages * maximumItemsCountInOneComponent);
            
            // The span is the absolute begin-to-end X distance times that count, split into
            // UsualLevelStageCount steps. beginStage shifts left one step, the first marker sits
            // 0.7 of a step right of it, and marker i sits i steps left of it.
            float deltaDistance = distanceBetweenStages / LevelBalance.UsualLevelStageCount; 
            
            for (int i = 0; i < LevelBalance.UsualLevelStageCount - 1; i++)
            {
                if (i is 0)
                {
                    beginStage.anchoredPosition = 
                        new Vector2(beginStage.anchoredPosition.x - deltaDistance,
                            beginStage.anchoredPosition.y);
                    
                    CreateStageImage().GetComponent<RectTransform>().anchoredPosition =
                        new Vector2(beginStage.anchoredPosition.x + deltaDistance * 0.7f,
                            beginStage.anchoredPosition.y);

                    continue;
                }
                
                var bar = CreateStageImage();
                
                var rectTransform = bar.GetComponent<RectTransform>();
                
                rectTransform.anchoredPosition = new Vector2(beginStage.anchoredPosition.x - deltaDistance * i,
                    beginStage.anchoredPosition.y);
            }
        }
    }
}
