/*
 * Popup that offers one shop item and runs its buy flow. Setup or Show passes in the item and a
 * delay, and FindObject fetches the shop and fills in the price label. The buy button hands the
 * item to the shop's Buy. If the purchase callback reports success while the popup is still
 * active, a DOTween sequence plays an exit animation and then schedules DoSkip with Invoke; DoSkip
 * clears ContinueScript, raises OnSkip and hides. The next button takes the same exit at once.
 * Hide cancels every pending Invoke on this component, so a delayed ProcessHuman or DoSkip never
 * fires after the popup is hidden.
 */
using DG.Tweening;
using Shop;
using Shop.CoolShop;
using System;
using System.Collections.Generic;
using Ui.Screens.Shop;
using UnityEngine;
using UnityEngine.UI;

public class BuyHumanPopup : BasePopup
{
    private const string BUY_A_NEW_HERO_TERM = "BUY A NEW HERO!";
    private const string BUY_A_NEW_BALL_TERM = "BUY A NEW BALL!";
    private const string BUY_WITH_COINS_TERM = "UNLOCK";
    private const string BUY_WITH_INSTAGRAM_TERM = "Follow us";
    private const string GET_FROM_GIFT_TERM = "GET";
    public static event System.Action OnSkip = delegate { };

    [SerializeField] private Button buyButton;
    [SerializeField] private Button nextButton;
    [SerializeField] private Text priseText;
    [SerializeField] private float delayForShow;
    [SerializeField] private Text nextText;
    [SerializeField] private AnimationInfo nextTextAnimationInfo;
    [SerializeField] private I2.Loc.Localize buyButtonLocalize;
    [SerializeField] private I2.Loc.Localize buyTextLocalize;
    [SerializeField] private GameObject skinObject;
    [SerializeField] private SkinWindowDrawer skinWindowDrawerPrefab;
    [SerializeField] private CoolShopSettings coolShopSettings;
    [SerializeField] private GameObject plashkaObject;
    [Header("Effects")]
    [SerializeField] private EffectHandler winIdleEffect;
    [SerializeField] private Transform idleEffectTransform;
    [SerializeField] private EffectHandler coinIdleEffect;
    [SerializeField] private Transform coinIdleEffectTransform;
    [SerializeField] private List<GameObject> deactivateInInstagramItemObjects;

    /// <summary>
    /// Set in FindObject only for a Coins offer; while it is null the buy button ignores taps.
    /// </summary>
    private IShop coolShop;
    private IShopItem bouthItem;
    /// <summary>
    /// Seconds between the end of the purchase animation and DoSkip, copied from the popup info in
    /// Show (delayForShow when opened through Setup).
    /// </summary>
    private float timeToHide;
    /// <summary>
    /// Created on the first successful minor-coin purchase, reused afterward and destroyed in
    /// OnDestroy.
    /// </summary>
    private SkinWindowDrawer skinWindowDrawer;
    private BuyHumanPopupInfo buyHumanPopupInfo;

    /// <summary>
    /// Runs when the popup has hidden, unless it was skipped (OnSkip goes on then).
    /// </summary>
    public Action ContinueScript;
    
    private void Awake()
    {
        buyButton.onClick.RemoveAllListeners();
        buyButton.onClick.AddListener(() =>
        {
            if (coolShop == null)
            {
                return;
            }

            // Buy returns at once and reports the outcome later through the callback. A true
            // return only turns off the win idle effect; the animation waits for a successful
            // callback.
            if (coolShop.Buy(bouthItem, success =>
            {
                // The callback can arrive after the popup has gone inactive; in that case nothing
                // plays and DoSkip is never scheduled.
                if (!gameObject.activeInHierarchy)
                {
                    return;
                }

                if (!success)
                {
                    return;
                }

                var tw = DOTween.Sequence();

                // The first step swaps the price plate for a coin burst placed at the coin effect
                // anchor.
                if (plashkaObject != null)
                {
                    tw.AppendCallback(() =>
                    {
                        coinIdleEffect.transform.position = coinIdleEffectTransform.position;
                        coinIdleEffect.transform.rotation = coinIdleEffectTransform.rotation;

                        coinIdleEffect.SetParticleStateWithScale(true, false);
                        plashkaObject.SetActive(false);
                    });
                }

                // A minor-coin reward with a skinObject reveals a preview of the next random ball
                // and human. Anything else takes the shrink-and-slide exit below.
                if (skinObject != null && buyHumanPopupInfo.PlashkaInfo.Type == RewardType.CoinsMinor)
                {
                    tw.AppendCallback(() =>
                    {
                        if (skinWindowDrawer == null)
                        {
                            // Placed under the popup at the skinObject position and scale 0.7. The
                            // null check stops later purchases on this popup from spawning another
                            // drawer.
                            skinWindowDrawer = Instantiate(skinWindowDrawerPrefab, transform);
                            skinWindowDrawer.transform.position = skinObject.transform.position;
                            skinWindowDrawer.transform.localScale = new Vector2(0.7f, 0.7f);
                            skinWindowDrawer.Draw(
                                    Profile.Inst.NextRandomBall,
                                    Profile.Inst.NextRandomHuman);

                            coinIdleEffect.SetParticleState(false);
                        }
                    });

                    // The drawer exists only once the callback above has run, so its move starts
                    // there; the interval keeps the sequence waiting for it.
                    tw.AppendCallback(() => skinWindowDrawer.ProcessToCenter());
                    tw.AppendInterval(UiAnimationConfig.PreviewAppearenceAnimationTime);

                    // Together with the preview time, the sequence waits that time plus one second
                    // before it hides the listed objects.
                    tw.AppendInterval(1f);

                    tw.AppendCallback(() =>
                    {
                        foreach (var item in deactivateInInstagramItemObjects)
                        {
                            item.SetActive(false);
                        }

                        Invoke(nameof(DoSkip), timeToHide);
                    });
                }
                else
                {
                    // Insert at 0 runs the upward slide of the first child alongside the 0.5 s
                    // shrink. SetRelative makes 300 an offset, so a panel at y = 0 ends at y =
                    // 300.
                    tw.Append(skinObject.transform.DOScale(0, 0.5f));
                    tw.Insert(0, transform.GetChild(0).GetComponent<RectTransform>().DOAnchorPosY(300, 0.5f).SetRelative(true));

                    tw.AppendCallback(() =>
                    {
                        winIdleEffect.SetParticleState(false);
                        coinIdleEffect.SetParticleState(false);
                        // DoSkip is scheduled with Invoke, so a Hide before timeToHide elapses
                        // cancels it.
                        Invoke(nameof(DoSkip), timeToHide);
                    });
                }
            }))
            {
                winIdleEffect.SetParticleState(false);
            }
        });

        nextButton.onClick.RemoveAllListeners();
        nextButton.onClick.AddListener(() =>
        {
            // Raises OnSkip, whose listener goes on instead of ContinueScript, and hides.
            ContinueScript = null;
            OnSkip();
            Hide();
        });
    }

    /// <summary>
    /// Called by Invoke two seconds after Show. The label's scale is reset first so that the
    /// relative tween always starts from 1; with endScale 0.2, each loop grows the label to 1.2.
    /// </summary>
    private void ProcessHuman()
    {
        if (nextText != null)
        {
            nextText.rectTransform.localScale = Vector3.one;
            nextText.enabled = true;
            nextText.transform.DOScale(new Vector2(nextTextAnimationInfo.endScale, nextTextAnimationInfo.endScale),
                    nextTextAnimationInfo.duration)
                .SetLoops(nextTextAnimationInfo.loop, nextTextAnimationInfo.loopType)
                .SetRelative(true);
        }
    }

    public override void OnDestroy()
    {
        buyButton.onClick.RemoveAllListeners();
        nextButton.onClick.RemoveAllListeners();

        if (skinWindowDrawer != null)
        {
            Destroy(skinWindowDrawer.gameObject);
        }
    }

    public override void Show(object info = null, Action hidedCallback = null)
    {
        base.Show(info, hidedCallback);

        // The exact-type check rejects null and subclasses. The popup then shows with whatever
        // item, price and shop an earlier Show left behind.
        if (info == null || info.GetType() != typeof(BuyHumanPopupInfo))
        {
            return;
        }

        var popupInfo = (BuyHumanPopupInfo)info;

        buyHumanPopupInfo = popupInfo;

        timeToHide = popupInfo.TimeToHide;

        FindObject();

        Invoke(nameof(ProcessHuman), 2f);
    }

    public override void Hide()
    {
        // CancelInvoke runs after base.Hide and drops both the pending ProcessHuman and any
        // scheduled DoSkip.
        base.Hide();

        CancelInvoke();
    }

    /// <summary>
    /// Shows the popup offering the first item for coins.
    /// </summary>
    public void Setup(IShopItem[] items)
    {
        // items[0] is read, so an empty array throws before anything is shown.
        Show(new BuyHumanPopupInfo
        {
            PlashkaInfo = new PlashkaInfo { Type = RewardType.Coins, ShopItem = items[0] },
            TimeToHide = delayForShow
        }, () => ContinueScript?.Invoke());
    }

    /// <summary>
    /// Closes the popup as skipped.
    /// </summary>
    private void DoSkip()
    {
        // Same steps, in the same order, as the next button.
        ContinueScript = null;
        OnSkip();
        Hide();
    }

    private void FindObject()
    {
        // Only a Coins offer fetches the shop and relabels the button; any other type keeps the
        // previous shop reference.
        if (buyHumanPopupInfo.PlashkaInfo.Type == RewardType.Coins)
        {
            coolShop = ServiceLocator.Get<IShop>();

            buyTextLocalize.SetTerm(BUY_WITH_COINS_TERM);
            buyTextLocalize.GetComponent<Shadow>().enabled = false;
        }

        bouthItem = buyHumanPopupInfo.PlashkaInfo.ShopItem;

        // If the price has a fraction, the int cast drops it, so 99.9 shows as 99.
        priseText.text = $"{(int)buyHumanPopupInfo.PlashkaInfo.ShopItem.GetPrice()}";
    }
}
