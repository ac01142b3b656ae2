using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Base for every progress bar. Subclasses that override the subscribe methods must call base to
/// keep the level-destroyed hook.
/// </summary>
public class StagesBar : MonoBehaviour
{
    [SerializeField] private AnimationInfo showAnimationInfo;
    [SerializeField] private float yOffset;
    [SerializeField] private RectTransform animaionTransform;
    [SerializeField] private RectTransform stagesTransform;
    [SerializeField] protected BaseStageImage stageCircle;
    protected List<BaseStageImage> existedStages = new();
    private float? beginYPosition;
    private bool isHided;

    public bool IsHided => isHided;

    /// <summary>
    /// Every created image is tracked in existedStages, and subclasses index that list in fill
    /// order.
    /// </summary>
    protected BaseStageImage CreateStageImage()
    {
        var circle = Instantiate(stageCircle, stagesTransform);
        
        existedStages.Add(circle);

        return circle;
    }


    protected virtual void Awake()
    {
    }

    protected virtual void OnDestroy()
    {
    }

    public virtual void Show()
    {
    }

    public virtual void Hide(bool isImmediately = false)
    {
    }
    
    private void ClearBar()
    {
    }

    /// <summary>
    /// Call these in pairs. Static events keep this instance referenced until the handler is
    /// removed.
    /// </summary>
    public virtual void SubscribeOnEvents()
    {
        Level.OnLevelDestroyed += LevelManagerOnLevelDestroyed;
    }

    public virtual void UnsubscribeOnEvents()
    {
        Level.OnLevelDestroyed -= LevelManagerOnLevelDestroyed;
    }

    protected void LevelManagerOnLevelDestroyed()
    {
        ClearBar();
    }
}
