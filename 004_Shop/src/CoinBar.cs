/*
 * Shows the player's coin total in a bar that slides in from a horizontal offset and back out to
 * it, and plays an effect when a coin is collected. Start records the hidden X and subscribes to
 * Profile wallet updates, which keep the text in step with the Coin balance until OnDestroy
 * unsubscribes. Show slides in with iTween and Hide slides out with DOTween, and both use one
 * tween id per instance.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class CoinBar : MonoBehaviour
{
    [SerializeField]
    private AnimationInfo showHideAnimationInfo;

    [SerializeField]
    private float xOffset;

    [SerializeField]
    private RectTransform animationTransform;

    [SerializeField]
    private Text coinText;

    [SerializeField]
    private Image coinImage;

    [SerializeField]
    private float beginScale;

    [SerializeField]
    private float endScale;

    [SerializeField]
    private AnimationInfo bounceAnimationInfo;

    [Header("Effects")]
    [SerializeField]
    private EffectHandler coinCollectedEffectHandler;

    [SerializeField]
    private Transform coinEffectTransform;

    private float beginXPosition;

    private string showHideId;

    public Vector3 CoinPosition
    {
        get
        {
            return coinImage.rectTransform.position;
        }
    }

    private int CoinsCount
    {
        get
        {
            return Profile.Inst.GetCurrentCurrency(Profile.CurrencyType.Coin);
        }
    }

    // Use this for initialization
    private void Start()
    {        
        // Hidden X is the laid-out X plus xOffset; for example, a shown X of 0 and an xOffset of
        // 300 give 300, the point Show slides in from and Hide slides out to.
        beginXPosition = animationTransform.localPosition.x + xOffset;
        // The instance ID keeps this bar's tween id apart from that of any other coin bar.
        showHideId = "coin_bar_show_hide_" + GetInstanceID();
        coinText.text = CoinsCount.ToString();
        Profile.Inst.OnWalletUpdated += UserProfileModel_OnWalletUpdated;
    }

    private void OnDestroy()
    {    
        Profile.Inst.OnWalletUpdated -= UserProfileModel_OnWalletUpdated;
    }

    public void Show()
    {
        gameObject.SetActive(true);

        var showParams = showHideAnimationInfo.ToParams();
        showParams.Add(iT.MoveFrom.X, beginXPosition);
        showParams.Add(iT.MoveFrom.LocalSpace, true);

        // Once the slide-in ends, the coin icon's scale is set to beginScale.
        showParams.Add(iT.MoveFrom.OnComplete, (Action)(() =>
        {
            coinImage.rectTransform.localScale = Vector3.one * beginScale;
        }));

        showParams.Add(iT.MoveFrom.Name, showHideId);

        iTween.MoveFrom(animationTransform.gameObject, showParams);
    }

    /// <summary>
    /// Slides the bar out to its hidden X, then deactivates it; the bar's own X is kept for Show.
    /// </summary>
    public void Hide()
    {
        DOTween.Kill(showHideId);
        // This is captured before the slide-out so the completion can put X back, and the next
        // Show then ends at this shown X.
        float shownX = animationTransform.localPosition.x;
        animationTransform.DOLocalMoveX(beginXPosition, showHideAnimationInfo.Time)
            .SetEase(showHideAnimationInfo.Ease)
            .SetId(showHideId)
            .OnComplete(() =>
            {
                gameObject.SetActive(false);
                var position = animationTransform.localPosition;
                position.x = shownX;
                animationTransform.localPosition = position;
            });
    }

    private void UserProfileModel_OnWalletUpdated(Profile.ICurrency currency, float difference)
    {
        if (currency.Type != Profile.CurrencyType.Coin)
        {
            return;
        }

        // The amount is floored, so 12.9 coins show as 12.
        coinText.text = Mathf.FloorToInt(currency.Amount).ToString();
    }

    public void CoinCollected()
    {
        // This is Unity's null check, so no effect plays when no handler is assigned.
        if (coinCollectedEffectHandler)
        {
            coinCollectedEffectHandler.transform.position = coinEffectTransform.position;
            coinCollectedEffectHandler.Play();
        }
    }
}
