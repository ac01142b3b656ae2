/*
 * Stage marker that plays a scale pop on its filled image. Fill scales to filledScale and HalfFill
 * to halfFilledScale; each then restores unit scale and hides the object, and Reset restores unit
 * scale and shows it again. Awake initializes both animation infos with the same filledImage
 * transform, and OnDestroy kills both animations.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ScaledStageImage : BaseStageImage
{
    [SerializeField] private Image filledImage;
    [SerializeField] private AnimationInfo halfFilledScaleAnimationInfo;
    [SerializeField] private float halfFilledScale;
    [SerializeField] private AnimationInfo filledScaleAnimationInfo;
    [SerializeField] private float filledScale;

    private void Awake()
    {
        filledScaleAnimationInfo.Init(filledImage.transform);
        halfFilledScaleAnimationInfo.Init(filledImage.transform);
    }

    private void OnDestroy()
    {
        filledScaleAnimationInfo.KillAnimation();
        halfFilledScaleAnimationInfo.KillAnimation();
    }
    
    public override void Fill()
    {
        filledScaleAnimationInfo.transform.DOScale(Vector2.one * filledScale, filledScaleAnimationInfo.Time).SetEase(filledScaleAnimationInfo.Ease).OnComplete(() =>
        {
            // Scale returns to one before hiding, so a later Reset or reactivation never shows the
            // enlarged size.
            filledScaleAnimationInfo.transform.localScale = Vector2.one;
            
            filledScaleAnimationInfo.transform.gameObject.SetActive(false);
        }).Play();
    }

    public override void HalfFill()
    {
        halfFilledScaleAnimationInfo.transform.DOScale(Vector2.one * halfFilledScale, halfFilledScaleAnimationInfo.Time).
            SetEase(halfFilledScaleAnimationInfo.Ease).OnComplete(() =>
            {
                // The steps run in the opposite order to Fill, but the end state is the same:
                // hidden at unit scale.
                halfFilledScaleAnimationInfo.transform.gameObject.SetActive(false);
                
                halfFilledScaleAnimationInfo.transform.localScale = Vector2.one;
            }).Play();
    }

    public override void Reset()
    {
        halfFilledScaleAnimationInfo.transform.localScale = Vector2.one;
        
        halfFilledScaleAnimationInfo.transform.gameObject.SetActive(true);
        
        
        filledScaleAnimationInfo.transform.localScale = Vector2.one;
        
        filledScaleAnimationInfo.transform.gameObject.SetActive(true);
    }
}
