using ValmeVex.ExtensionMethods;
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Base for snap-style show and hide. The early returns in Show and Hide end only the base method,
/// so overrides run their own code either way.
/// </summary>
public abstract class BaseAnimation : MonoBehaviour
{
    [SerializeField]
    private bool useShow;
    [SerializeField]
    protected UiAnimationInfo showUiAnimationInfo;
    [Space]
    [SerializeField]
    protected bool useHide;
    [SerializeField]
    protected bool useAsShow;
    [SerializeField]
    protected UiAnimationInfo hideUiAnimationInfo;

    public float ShowTime
    {
        get
        {
            // With CustomTime set, NewAnimationTime is reported instead of AnimationTime.
            return ShowUiAnimationInfo.CustomTime == true
                ? ShowUiAnimationInfo.NewAnimationTime
                : ShowUiAnimationInfo.AnimationTime;
        }
    }

    public float HideTime
    {
        get
        {
            return HideUiAnimationInfo.CustomTime == true
                ? HideUiAnimationInfo.NewAnimationTime
                : HideUiAnimationInfo.AnimationTime;
        }
    }

    protected UiAnimationInfo ShowUiAnimationInfo
    {
        get
        {
            return showUiAnimationInfo;
        }
    }

    protected UiAnimationInfo HideUiAnimationInfo
    {
        get
        {
            // useAsShow makes hiding reuse the show settings.
            return useAsShow == true ? showUiAnimationInfo : hideUiAnimationInfo;
        }
    }

    public virtual void Show()
    {
        if (useShow == false)
        {
            return;
        }
    }

    public virtual void Hide()
    {
        if (useHide == false)
        {
            return;
        }
    }

    /// <summary>
    /// Snaps to the start state, then tweens to the end state with the show settings.
    /// </summary>
    public void Play(Action onComplete)
    {
        ToStart();
        PlayTween(CreateTween(true, ShowTime), ShowUiAnimationInfo, onComplete);
    }

    /// <summary>
    /// Tweens from the current state back to the start state with the hide settings.
    /// </summary>
    public void Reverse(Action onComplete)
    {
        PlayTween(CreateTween(false, HideTime), HideUiAnimationInfo, onComplete);
    }

    public void ToStart()
    {
        Show();
    }

    public void ToEnd()
    {
        Hide();
    }

    /// <summary>
    /// Logs the timing settings; a missing settings object throws here.
    /// </summary>
    public void FillDebugMoveParameters()
    {
        Debug.Log(name + " show " + ShowTime + " hide " + HideTime);
    }

    /// <summary>
    /// The tween to the end state (toEnd) or back to the start state.
    /// </summary>
    protected abstract Tween CreateTween(bool toEnd, float time);

    private void PlayTween(Tween tween, UiAnimationInfo animationInfo, Action onComplete)
    {
        DOTween.Kill(gameObject);
        SetInfo(tween, animationInfo);
        tween.SetId(gameObject);
        tween.OnComplete(() => onComplete?.Invoke());
    }

    private void OnDestroy()
    {
        // Kills every tween whose target or id is this gameObject.
        DOTween.Kill(gameObject);
    }

    protected void SetInfo(Tween tween, UiAnimationInfo animationInfo)
    {
        tween.SetDelay(animationInfo.Delay);
        tween.SetEase(animationInfo.Ease);
        tween.SetLink(gameObject);

        // A speed-based tween reads its duration argument as units per second, not seconds.
        if (animationInfo.CustomTime == true)
        {
            tween.SetSpeedBased();
        }
    }
}
