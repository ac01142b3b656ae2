/*
 * Pops up the coins earned by a bonus goal, then removes itself. Initialize shifts the screen
 * position by beginOffset, and SetCoinsCount writes the label. Show fades the CanvasGroup in while
 * rising by yOffset; after a further delay it calls Hide, which rises another yOffset, fades out
 * and destroys the object. Tweens are linked to the object and killed when it is destroyed.
 */
using ValmeVex.ExtensionMethods;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BonusGoalAnnouncer : BaseAnnouncer
{
    [SerializeField]
    private Vector2 beginOffset;
    [SerializeField]
    private AnimationInfo unfadeAnimationInfo;
    [SerializeField]
    private AnimationInfo fadeAnimationInfo;
    [SerializeField]
    private float delayForHide;
    [SerializeField]
    private float delayForMove;
    [SerializeField]
    private float yOffset;
    [SerializeField]
    private AnimationInfo moveAnimationInfo;

    [SerializeField]
    private CanvasGroup canvasGroup;

    [SerializeField]
    private Text coinsText;

    private void OnDestroy()
    {
        DOTween.Kill(gameObject);
    }

    public override void Initialize(Vector2 screenPosition)
    {
        base.Initialize(screenPosition + beginOffset);
    }

    public void SetCoinsCount(int count)
    {
        // Multiplication binds before concatenation: with count 3 and BonusCoinWin 10 the label
        // reads the plus key, then 30, then the coin key.
        coinsText.text = Keys.COIN_PLUS_CHAR_KEY + count * SettingsGetter.Instance.Settings.BonusCoinWin + Keys.COIN_CHAR_KEY;
    }

    public override void Show(bool isImmediately = false)
    {
        base.Show();

        var animationInfo = unfadeAnimationInfo;
        // The fade tween reads this local as its start value, so a normal show fades from 0, while
        // an immediate show starts at 1 with nothing to animate and skips the upward move.
        var alpha = 0.0f;
        if (isImmediately == true)
        {
            alpha = 1.0f;
        }
        else
        {
            DOTween.To(() => transform.localPosition.y,
            value => transform.localPosition = transform.localPosition.ChangeValue(ChangeType.Y, value),
            transform.localPosition.y + yOffset,
            animationInfo.AnimationTime).
            SetEase(animationInfo.Ease).
            SetLink(gameObject).
            SetDelay(delayForMove);
        }

        DOTween.To(() => alpha,
            value => canvasGroup.alpha = value,
            1.0f,
            animationInfo.AnimationTime).
            SetEase(animationInfo.Ease).
            SetLink(gameObject).
            OnComplete(() =>
            {
                // Hide(false) is scheduled delayForHide after the fade-in completes, so the
                // announcer disappears without any outside call.
                StartCoroutine(Helper.DelayForBeginCreator(() =>
                {
                    Hide(false);
                },
                delayForHide));
            });
    }

    public override void Hide(bool isImmediately = false)
    {
        base.Hide();

        var animationInfo = fadeAnimationInfo;
        // Mirrors Show: an immediate hide starts from alpha 0 and still destroys the object when
        // its tween completes.
        var alpha = 1.0f;
        if (isImmediately == true)
        {
            alpha = 0.0f;
        }
        else
        {
            DOTween.To(() => transform.localPosition.y,
            value => transform.localPosition = transform.localPosition.ChangeValue(ChangeType.Y, value),
            transform.localPosition.y + yOffset,
            animationInfo.AnimationTime).
            SetEase(animationInfo.Ease).
            SetLink(gameObject).
            SetDelay(delayForMove);
        }

        DOTween.To(() => alpha,
            value => canvasGroup.alpha = value,
            0.0f,
            animationInfo.AnimationTime).
            SetEase(animationInfo.Ease).
            SetLink(gameObject).
            OnComplete(() =>
            {
                Destroy(gameObject);
            });
    }
}
