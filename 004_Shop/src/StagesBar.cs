/*
 * Base class for the level progress bars. It owns the stage images that subclasses make with
 * CreateStageImage and then fill, and destroys them all when the level is destroyed. It subscribes
 * in Awake and unsubscribes in OnDestroy through virtual methods that subclasses extend. Show and
 * Hide slide animaionTransform by yOffset from a resting Y captured on first use; without that
 * transform they only set the state.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class StagesBar : MonoBehaviour
{
    [SerializeField] private AnimationInfo showAnimationInfo;
    [SerializeField] private float yOffset;
    [SerializeField] private RectTransform animaionTransform;
    [SerializeField] private RectTransform stagesTransform;
    [SerializeField] protected BaseStageImage stageCircle;
    /// <summary>
    /// Instantiated markers in creation order; subclasses index this list by stage number or by
    /// fill count.
    /// </summary>
    protected List<BaseStageImage> existedStages = new();
    /// <summary>
    /// Null until the first Show or Hide records the resting Y, so later calls never capture an
    /// offset position as home.
    /// </summary>
    private float? beginYPosition;
    private bool isHided;

    public bool IsHided => isHided;

    protected BaseStageImage CreateStageImage()
    {
        var circle = Instantiate(stageCircle, stagesTransform);
        
        existedStages.Add(circle);

        return circle;
    }


    protected virtual void Awake()
    {
        SubscribeOnEvents();
    }

    protected virtual void OnDestroy()
    {
        UnsubscribeOnEvents();
        animaionTransform?.DOKill();
    }

    /// <summary>
    /// Slides the bar in from yOffset above its place.
    /// </summary>
    public virtual void Show()
    {
        isHided = false;
        gameObject.SetActive(true);
        if (animaionTransform == null)
        {
            return;
        }

        beginYPosition ??= animaionTransform.anchoredPosition.y;
        animaionTransform.DOKill();
        // Example: with a resting Y of 0 and a yOffset of 200, the bar jumps to 200 and then
        // tweens to 0 after the configured delay.
        animaionTransform.anchoredPosition = new Vector2(animaionTransform.anchoredPosition.x, beginYPosition.Value + yOffset);
        animaionTransform.DOAnchorPosY(beginYPosition.Value, showAnimationInfo.AnimationTime)
            .SetDelay(showAnimationInfo.Delay).SetEase(showAnimationInfo.Ease).SetLink(gameObject);
    }

    /// <summary>
    /// Slides the bar yOffset up out of its place, at once when isImmediately.
    /// </summary>
    public virtual void Hide(bool isImmediately = false)
    {
        isHided = true;
        if (animaionTransform == null)
        {
            return;
        }

        beginYPosition ??= animaionTransform.anchoredPosition.y;
        animaionTransform.DOKill();
        if (isImmediately)
        {
            animaionTransform.anchoredPosition = new Vector2(animaionTransform.anchoredPosition.x, beginYPosition.Value + yOffset);
            return;
        }

        animaionTransform.DOAnchorPosY(beginYPosition.Value + yOffset, showAnimationInfo.AnimationTime)
            .SetEase(showAnimationInfo.Ease).SetLink(gameObject);
    }
    
    private void ClearBar()
    {
        foreach (var stage in existedStages)
        {
            // Entries may already be destroyed Unity objects, which compare equal to null and are
            // skipped.
            if (stage != null)
            {
                Destroy(stage.gameObject);
            }
        }

        existedStages.Clear();
    }

    public virtual void SubscribeOnEvents()
    {
        LevelManager.OnLevelDestroyed += LevelManagerOnLevelDestroyed;
    }

    public virtual void UnsubscribeOnEvents()
    {
        LevelManager.OnLevelDestroyed -= LevelManagerOnLevelDestroyed;
    }

    protected void LevelManagerOnLevelDestroyed()
    {
        ClearBar();
    }
}
