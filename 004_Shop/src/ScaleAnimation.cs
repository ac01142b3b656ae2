/*
 * Scales an object uniformly between beginScale and endScale. With setInBegin off, Show and Hide
 * snap to the begin and end scales. With it on, they snap only when useAsShow is set, and then to
 * the opposite ends: end on Show and begin on Hide.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ScaleAnimation : BaseAnimation
{
    [SerializeField]
    private bool setInBegin;
    [SerializeField]
    private float beginScale;
    [SerializeField]
    private float endScale;

    private LoopScaleButtonAnimation loopScaleButtonAnimation;

    private void Awake()
    {
        transform.localScale = Vector3.one * beginScale;
    }

    public override void Show()
    {
        base.Show();
        if (setInBegin == false)
        {
            transform.localScale = Vector3.one * beginScale;
        }
        else if (useAsShow == true)
        {
            transform.localScale = Vector3.one * endScale;
        }
    }

    public override void Hide()
    {
        base.Hide();
        if (setInBegin == false)
        {
            transform.localScale = Vector3.one * endScale;
        }
        else if (useAsShow == true)
        {
            transform.localScale = Vector3.one * beginScale;
        }
    }

    protected override Tween CreateTween(bool toEnd, float time)
    {
        // The tween starts from the current scale.
        return transform.DOScale(Vector3.one * (toEnd ? endScale : beginScale), time);
    }
}
