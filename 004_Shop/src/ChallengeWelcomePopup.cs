/*
 * Popup that introduces a challenge and shows its prize. With a ChallengeRewardInfo, Show fills
 * the prize view through FindObject; with any other info, it only fetches the shop. When the info
 * carries no prize, FindObject matches its coin count against the ball goods on the same object
 * first, then the human goods. It then writes the reward it found back into both the info and the
 * matching remote config entry. On a successful callback while the popup is active, the start
 * button plays a coin burst, raises OnChallengeStart and hides. The close button only hides.
 */
using DG.Tweening;
using Shop;
using Shop.CoolShop;
using System;
using System.Linq;
using Ui.Screens.Shop;
using UnityEngine;
using UnityEngine.UI;

public class ChallengeWelcomePopup : BasePopup
{
    public static event System.Action OnChallengeStart = delegate { };

    private const string WIN_MORE_COINS_TERM = "WIN MORE COINS!";
    private const string WIN_NEW_HERO_TERM = "WIN THIS NEW HERO!";
    private const string WIN_NEW_BALL_TERM = "WIN THIS NEW BALL!";

    [SerializeField] private I2.Loc.Localize buyTextLocalize;
    [SerializeField] private Button startButton;
    [SerializeField] private Button closeButton;
    [SerializeField] private Text challengeText;
    [SerializeField] private GameObject persObjects;
    [SerializeField] private ChallengeReward challengeReward;
    [SerializeField] private GameObject coinObjects;
    [SerializeField] private Text coinAmount;
    [SerializeField] private SkinWindowDrawer skinWindowDrawerPrefab;
    [SerializeField] private CoolShopSettings coolShopSettings;
    [Header("Effects")]
    [SerializeField] private EffectHandler winIdleEffect;
    [SerializeField] private Transform idleEffectTransform;
    [SerializeField] private EffectHandler coinIdleEffect;
    [SerializeField] private Transform coinIdleEffectTransform;

    /// <summary>
    /// Fetched from the ServiceLocator on every Show; until it is set, the start button ignores
    /// taps.
    /// </summary>
    private IShop coolShop;
    private SkinWindowDrawer skinWindowDrawer;

    private void Start()
    {
        // Start runs once per component, so these listeners are added once and removed in
        // OnDestroy.
        startButton.onClick.AddListener(() =>
        {
            if (coolShop == null)
            {
                return;
            }

            // This Buy overload takes no item. A true return only stops the win idle effect;
            // hiding waits for the callback.
            if (coolShop.Buy(success =>
            {
                // A result that arrives after the popup has gone inactive neither raises
                // OnChallengeStart nor hides.
                if (!gameObject.activeInHierarchy)
                {
                   return;
                }

                if (!success)
                {
                    return;
                }

                var tw = DOTween.Sequence();

                if (coinObjects != null)
                {
                    tw.AppendCallback(() =>
                    {
                        coinIdleEffect.transform.position = coinIdleEffectTransform.position;
                        coinIdleEffect.transform.rotation = coinIdleEffectTransform.rotation;

                        coinIdleEffect.SetParticleStateWithScale(true, false);
                        coinObjects.SetActive(false);
                    });

                    // The half-second pause lets the coin burst play before the popup hides.
                    tw.AppendInterval(0.5f);
                }

                tw.AppendCallback(() =>
                {
                    // OnChallengeStart is raised before Hide is called, so its listeners run while
                    // the popup is still shown.
                    OnChallengeStart();
                    Hide();
                });
            }))
            {
                winIdleEffect.SetParticleState(false);
            }
        });

        closeButton.onClick.AddListener(() =>
        {
            // Closing hides without raising OnChallengeStart.
            Hide();
        });
    }

    /// <summary>
    /// Shows the prize of the challenge the info names.
    /// </summary>
    public override void Show(object info = null, Action hidedCallback = null)
    {
        base.Show(info, hidedCallback);

        if (info is ChallengeRewardInfo challengeRewardInfo)
        {
            FindObject(challengeRewardInfo);
        }
        else
        {
            // Shown with no prize named (PopupManager.ShowChallengeWelcomePopup): the prize widget
            // keeps what it shows, and the start button uses the game's shop.
            coolShop = ServiceLocator.Get<IShop>();
        }
    }

    public override void Hide()
    {
        base.Hide();
    }

    public override void OnDestroy()
    {
        startButton.onClick.RemoveAllListeners();
        closeButton.onClick.RemoveAllListeners();

        if (skinWindowDrawer != null)
        {
            Destroy(skinWindowDrawer.gameObject);
        }
    }

    private void FindObject(ChallengeRewardInfo challengeRewardInfo)
    {
        if (challengeRewardInfo.Reward != null)
        {
            challengeReward.Set(challengeRewardInfo.Reward);
        }
        else
        {
            // Ball goods are searched first. A human good with the same coin count is used only
            // when no ball good matches; the ! test treats a missing result as absent.
            var neededShopGood = GetComponent<CoolShopGoods>()
                .Get().Where(value => value.RewardType == RewardType.Ball)
                .FirstOrDefault(value => value.CoinCount == challengeRewardInfo.CoinCount);
            if (!neededShopGood)
            {
                neededShopGood = GetComponent<CoolShopGoods>()
                .Get().Where(value => value.RewardType == RewardType.Human)
                .FirstOrDefault(value => value.CoinCount == challengeRewardInfo.CoinCount);
            }

            // The good's first reward becomes the prize. For example, a ball good whose CoinCount
            // is 500 matches an info CoinCount of 500 and yields that good's first reward.
            var reward = neededShopGood.Get().Get().FirstOrDefault();

            // The reward is written into both the info and the config entry with the same name, so
            // later reads of either see it. A missing config entry is only logged.
            challengeRewardInfo.Reward = reward;
            var configRewardInfo = CompanyAPI.GetInstance().remoteConfig.MapChallengeTest.RewardInfos.FirstOrDefault(value => value.Reward.Name == reward.Name);
            if (configRewardInfo != null)
            {
                configRewardInfo.Reward = reward;
            }
            else
            {
                Debug.LogError($"configRewardInfo null reward name {reward.Name}");
            }

            challengeReward.Set(neededShopGood.Get().Get().FirstOrDefault());

            // The text is chosen from the good's type. The persObjects state set here is
            // overwritten below from the reward's type.
            switch (neededShopGood.RewardType)
            {
                case RewardType.Human:
                    challengeText.text = WIN_NEW_HERO_TERM;
                    persObjects.SetActive(true);
                    break;
                case RewardType.Ball:
                    challengeText.text = WIN_NEW_BALL_TERM;
                    persObjects.SetActive(true);
                    break;
                case RewardType.Coins:
                    challengeText.text = WIN_MORE_COINS_TERM;
                    break;
            }
        }

        // Both paths meet here: a skin prize shows persObjects and hides coinObjects, and any
        // other type does the reverse.
        bool isSkinReward = challengeRewardInfo.Reward.Type is RewardType.Ball or RewardType.Human;
        persObjects.SetActive(isSkinReward);
        coinObjects.SetActive(!isSkinReward);

        if (challengeRewardInfo.Reward.Type is RewardType.Human)
        {
            // Human prizes are drawn at scale 45 and ball prizes at 30. The drawer is parented
            // under persObjects, so it shows and hides with it.
            challengeReward.transform
                .GetComponent<RectTransform>().localScale = new Vector2(45, 45);

            skinWindowDrawer = Instantiate(skinWindowDrawerPrefab, persObjects.transform);

            // Passing a null ball draws only the human skin.
            skinWindowDrawer.Draw(null, challengeReward.GetSkin());
        }
        else if (challengeRewardInfo.Reward.Type is RewardType.Ball)
        {
            challengeReward.transform
                .GetComponent<RectTransform>().localScale = new Vector2(30, 30);

            skinWindowDrawer = Instantiate(skinWindowDrawerPrefab, persObjects.transform);

            skinWindowDrawer.Draw(challengeReward.GetSkin());
        }

        if (!isSkinReward)
        {
            coinAmount.text = $"{challengeRewardInfo.Reward.CoinCount}";
            // The count's parent is shown only for a Coins prize. Other non-skin prizes keep
            // coinObjects on but hide the count.
            coinAmount.transform.parent.gameObject.SetActive(challengeRewardInfo.Reward.Type == RewardType.Coins);
        }

        // The start button uses the game's shop.
        coolShop = ServiceLocator.Get<IShop>();
    }
}
