/*
 * Pulses an object's scale in a loop: each cycle holds at endScale for delay, jumps to beginScale
 * and tweens back to endScale, and the tween's OnComplete starts the next cycle.
 */
using ValmeVex.ExtensionMethods;
using UnityEngine;
using DG.Tweening;

public class LoopScaleButtonAnimation : MonoBehaviour
{
    [SerializeField]
    private bool beginOnStart;
    [SerializeField]
    private float beginScale;
    [SerializeField]
    private float endScale;
    [SerializeField]
    private AnimationInfo animationInfo;
    [SerializeField]
    private float delay;

    private void Awake()
    {
        transform.localScale = Vector3.one * beginScale;
        if (beginOnStart == true)
        {
            StartAnimation();
        }
    }

    private void OnDestroy()
    {
        transform.localScale = Vector3.one;
    }

    /// <summary>
    /// With delay 1 and AnimationTime 0.5, a new pulse starts every 1.5 seconds.
    /// </summary>
    public void StartAnimation()
    {
        transform.localScale = Vector3.one * endScale;
        StartCoroutine(Helper.DelayForBeginCreator(() =>
        {
            transform.
                localScale = Vector3.one * beginScale;
            transform.
                DOScale(Vector3.one * endScale, animationInfo.AnimationTime).
                SetEase(animationInfo.Ease).
                SetLink(gameObject).
                OnComplete(() =>
                {
                    StartAnimation();
                });
        },
        delay));
    }

    public void StopAnimation()
    {
        StopAllCoroutines();
        // Kills the tweens that target the transform, after the pending delay has been stopped,
        // and leaves the object at endScale.
        DOTween.Kill(transform);
        transform.localScale = Vector3.one * endScale;
    }
}
