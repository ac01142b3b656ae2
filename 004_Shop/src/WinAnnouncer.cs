/*
 * Picks one of its texts, fades its CanvasGroup in and destroys itself after a fixed wait; Hide
 * destroys it at once.
 */
using ValmeVex.ExtensionMethods;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class WinAnnouncer : BaseAnnouncer
{
    [SerializeField]
    private List<string> texts;
    [SerializeField]
    private CanvasGroup canvasGroup;
    [SerializeField]
    private Text text;
    [SerializeField]
    private AnimationInfo fadeAnimationInfo;
    [SerializeField]
    private float delayForHide;

    public override void Initialize(Vector2 screenPosition)
    {
        base.Initialize(screenPosition);
        var strings = texts.SplitToStringArray(this.text.text);
        // The pick uses the whole seconds of Time.time modulo the count: at 7.6 seconds with three
        // strings it takes index 1, and each '|' becomes Keys.NEW_STRING_KEY.
        this.text.text = strings[((int)Time.time) % strings.Length].Replace("|", Keys.NEW_STRING_KEY);
    }

    private void OnDestroy()
    {
        DOTween.Kill(gameObject);
    }

    public override void Show(bool isImmediately = false)
    {
        base.Show();

        if (isImmediately == true)
        {
            canvasGroup.alpha = 1.0f;

            StartCoroutine(Helper.DelayForBeginCreator(() =>
            {
                // Returns if the object has already been destroyed, since Unity compares destroyed
                // objects equal to null.
                if (this == null)
                {
                    return;
                }
                Destroy(gameObject);
            },
            fadeAnimationInfo.AnimationTime + fadeAnimationInfo.Delay + delayForHide));
        }
        else
        {
            DOTween.To(() => canvasGroup.alpha,
                value => canvasGroup.alpha = value,
                1.0f,
                fadeAnimationInfo.AnimationTime).
                SetEase(fadeAnimationInfo.Ease).
                SetLink(gameObject).
                SetDelay(fadeAnimationInfo.Delay).
                OnComplete(() =>
                {
                    // The wait after the fade repeats the fade time and its delay, plus
                    // delayForHide: with 0.5, 0.2 and 1, the object is destroyed 1.7 seconds after
                    // it is fully shown.
                    StartCoroutine(Helper.DelayForBeginCreator(() =>
                    {
                        Destroy(gameObject);
                    },
                    fadeAnimationInfo.AnimationTime + fadeAnimationInfo.Delay + delayForHide));

                });
        }
    }

    public override void Hide(bool isImmediately = false)
    {
        base.Hide();
        Destroy(gameObject);
    }
}
