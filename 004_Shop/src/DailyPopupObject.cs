/*
 * One cell of the daily reward calendar. Set takes the cell's reward from the remote config in
 * reverse order, resolves it through FindObject, and marks the cell as today's or as completed
 * based on the saved shop day. ClaimReward then takes one of three paths. A free spin adds a
 * roulette spin; a skin grows, fades in and is given to the profile; coins are counted up with
 * sounds and then added. Every path ends by advancing the saved shop day, passing it to
 * firebase.Base.SetLevel and running the callback. FindObject fills coinCount, inventoryType,
 * isGiftReward and rewardId for the claim path, so Set must run before ClaimReward.
 */
using DG.Tweening;
using Shop;
using Shop.CoolShop;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class DailyPopupObject : MonoBehaviour
{
    /// <summary>
    /// True only for the cell of the current day. Set clears it before checking, and the popup's
    /// claim button looks for the cell that has it.
    /// </summary>
    public bool isSelected;

    private const string TODAY_LOCALIZE_TEXT = "TODAY";
    private const string DAY_LOCALIZE_TEXT = "DAY {0}";

    [SerializeField] private Text dayText;
    [SerializeField] private Image plashkaImage;
    [SerializeField] private Sprite plashkaNormalSprite;
    [SerializeField] private Sprite plashkaCurrentSprite;
    [SerializeField] private Image selectedImage;
    [SerializeField] private Image completedImage;
    [SerializeField] private GameObject ballPrize;
        [SerializeField] private Image ballImage;
    [SerializeField] private GameObject humanPrize;
        [SerializeField] private Image humanImage;
    [SerializeField] private GameObject giftPrize;
    [SerializeField] private GameObject coinPrize;
    [SerializeField] private Text coinText;
    [SerializeField] private DailyRewardView dailyReward;
    [Header("Effects")]
    [SerializeField] private EffectHandler collectCoinEffect;
    [SerializeField] private Transform collectEffectTransform;
    [SerializeField] private EffectHandler collectSkinEffect;
    [SerializeField] private Transform skinEffectTransform;
    [SerializeField] protected CoinAnimationInfo coinAnimationInfo;
    /// <summary>
    /// Whole seconds to wait after a skin or coin collect before the day advances.
    /// </summary>
    [SerializeField] private int collectSkinTime;

    private IShop coolShop;
    private IShopItem item;
    /// <summary>
    /// Stays Human for non-skin rewards; only a ball skin sets Ball.
    /// </summary>
    private Profile.InventoryType inventoryType;
    /// <summary>
    /// Filled from the reward for non-skin rewards. For a skin it keeps its earlier value, 0 on a
    /// fresh cell, which sends ClaimReward down the image path.
    /// </summary>
    private int coinCount;
    private string rewardId;

    private bool isGiftReward;

    /// <summary>
    /// Saved shop day, read in Set; each collect path increments and saves it.
    /// </summary>
    private int daysInGame;

    private string TodayText
    {
        get
        {
            return I2.Loc.LocalizationManager.GetTranslation(TODAY_LOCALIZE_TEXT);
        }
    }

    private string DayText(int number)
    {
        // The cell's own day, counted from 1. With the untranslated term and cell 2, this gives
        // "DAY 3".
        int day = number + 1;

        return string.Format(I2.Loc.LocalizationManager.GetTranslation(DAY_LOCALIZE_TEXT), day);
    }

    public void Set(int number)
    {
        // Rewards are taken from the end of the list: with 7 entries, cell 0 gets index 6 and cell
        // 6 gets index 0. A number equal to or above the count is out of range.
        FindObject(CompanyAPI.GetInstance().remoteConfig.DailyReward.RewardInfos[CompanyAPI.GetInstance().remoteConfig.
            DailyReward.RewardInfos.Count - number - 1]);

        // dayText is set before the selection check because SetSelected replaces it with the today
        // label.
        dayText.text = DayText(number);
        daysInGame = PlayerPrefs.GetInt(ShopTestLogic.SHOP_DAY, 0);

        // With 9 saved days and DAY_COUNT 7 this gives 2. Cell 2 becomes today, cells 0 and 1 are
        // marked completed, and later cells stay as they are.
        int currentDayNumber = daysInGame % GameInSchedule.DAY_COUNT;

        // A cell selected on an earlier show is today's no longer.
        isSelected = false;
        if (currentDayNumber == number)
        {
            SetSelected();
        }
        else if (number < currentDayNumber)
        {
            SetCompleted(number);
        }
    }

    public void SetSelected()
    {
        isSelected = true;
        dayText.text = TodayText;
        // coinCount was filled by FindObject earlier in Set, so the label matches this cell's
        // reward.
        coinText.text = coinCount.ToString();

        dailyReward.Animate();

        plashkaImage.sprite = plashkaCurrentSprite;
        transform.GetComponent<RectTransform>().localScale = new Vector2(1.3f, 1.3f);
        selectedImage.gameObject.SetActive(true);
        transform.GetComponent<Button>().interactable = true;
    }

    public void SetCompleted(int number)
    {
        completedImage.gameObject.SetActive(true);
        transform.GetComponent<Button>().interactable = false;
    }

    public void SetActive(int number)
    {
        transform.GetComponent<Button>().interactable = true;
        GetComponent<Button>().onClick.AddListener(() => CheckPrize(number));
    }

    private void CheckPrize(int number)
    {
        // Claims, with no callback, only for a number of 0 or below on a cell that is not today's.
        // Today's claim goes through the popup's claim button.
        if (number > 0 || isSelected)
        {
            return;
        }

        ClaimReward(null);
    }

    private void FindObject(DailyRewardInfo dailyRewardInfo)
    {
        if (dailyRewardInfo.Reward != null)
        {
            dailyReward.Set(dailyRewardInfo.Reward);
        }
        else
        {
            // Same lookup as the challenge prize: ball goods first, then human goods, matched on
            // the configured coin count. The found reward is written back into the info and the
            // matching config entry.
            var neededShopGood = GetComponent<CoolShopGoods>()
                .Get().Where(value => value.RewardType == RewardType.Ball)
                .FirstOrDefault(value => value.CoinCount == dailyRewardInfo.CoinCount);
            if (!neededShopGood)
            {
                neededShopGood = GetComponent<CoolShopGoods>()
                .Get().Where(value => value.RewardType == RewardType.Human)
                .FirstOrDefault(value => value.CoinCount == dailyRewardInfo.CoinCount);
            }

            var reward = neededShopGood.Get().Get().FirstOrDefault();

            dailyRewardInfo.Reward = reward;
            var configRewardInfo = CompanyAPI.GetInstance().remoteConfig.DailyReward.RewardInfos.FirstOrDefault(value => value.Reward.Name == reward.Name);
            if (configRewardInfo != null)
            {
                configRewardInfo.Reward = reward;
            }
            else
            {
                Debug.LogError($"configRewardInfo null reward name {reward.Name}");
            }

            dailyReward.Set(neededShopGood.Get().Get().FirstOrDefault());
        }

        // Each of Ball, Human, FreeSpin and Coins turns on exactly one of the four prize views;
        // any other type shows none.
        bool isSkinReward = dailyRewardInfo.Reward.Type is RewardType.Ball or RewardType.Human;
        isGiftReward = dailyRewardInfo.Reward.Type == RewardType.FreeSpin;
        rewardId = dailyRewardInfo.Reward.Name;

        ballPrize.SetActive(dailyRewardInfo.Reward.Type is RewardType.Ball);
        humanPrize.SetActive(dailyRewardInfo.Reward.Type is RewardType.Human);

        giftPrize.SetActive(dailyRewardInfo.Reward.Type == RewardType.FreeSpin);
        coinPrize.SetActive(dailyRewardInfo.Reward.Type == RewardType.Coins);

        if (!isSkinReward)
        {
            coinCount = (int)dailyRewardInfo.Reward.CoinCount;
            coinText.text = $"{dailyRewardInfo.Reward.CoinCount}";
        }

        inventoryType = Profile.InventoryType.Human;
        if (isSkinReward)
        {
            inventoryType = dailyRewardInfo.Reward.Type is RewardType.Ball
                ? Profile.InventoryType.Ball
                : Profile.InventoryType.Human;
        }
    }

    public void ClaimReward(Action callback)
    {
        // Declared before they are assigned so each lambda can reach the others through its
        // captured variable.
        Action ImageActiveAction = null;
        Action NoImageCollectAction = null;
        Action ImageCollectFirstAction = null;

        ImageActiveAction = () =>
        {
            switch (inventoryType)
            {
                case Profile.InventoryType.Human:
                    {
                        humanImage.color = Color.white;
                        humanPrize.GetComponent<Image>().enabled = true;
                        humanPrize.transform.GetChild(0).GetComponent<Image>().enabled = true;

                        humanPrize.transform.localScale = Vector2.one;
                        ballPrize.transform.localScale = Vector2.one;

                        humanPrize.SetActive(true);

                        // The skin is added to the profile only once the reveal finishes;
                        // CollectSkin then advances the day.
                        Profile.Inst.GiveItem(new Profile.Item(rewardId, Profile.InventoryType.Human));
                    }

                    break;
                case Profile.InventoryType.Ball:
                    {
                        ballImage.color = Color.white;
                        ballPrize.GetComponent<Image>().enabled = true;
                        ballPrize.transform.GetChild(0).GetComponent<Image>().enabled = true;

                        humanPrize.transform.localScale = Vector2.one;
                        ballPrize.transform.localScale = Vector2.one;

                        ballPrize.SetActive(true);

                        Profile.Inst.GiveItem(new Profile.Item(rewardId, Profile.InventoryType.Ball));
                    }

                    break;
            }

            CollectSkin(callback);
        };

        ImageCollectFirstAction = () =>
        {
            switch (inventoryType)
            {
                case Profile.InventoryType.Human:
                    {
                        // The image starts transparent. Over 0.3 s the prize grows to 1.5 times
                        // while the image fades in. Over the next 0.3 s the first child fades out
                        // as the prize scales back. After a 2 s hold ImageActiveAction runs, 2.6 s
                        // in all.
                        humanImage.color = Color.white.WithAlpha(0);

                        // The scale-back target is read when the sequence is built, so it is the
                        // scale from before the grow.
                        DOTween.Sequence()
                            .Append(humanPrize.transform
                                .DOScale((Vector2)humanPrize.transform.localScale * 1.5f, 0.3f)
                                .SetEase(Ease.Linear))
                            .Join(humanImage
                                .DOColor(Color.white, 0.3f)
                                .SetEase(Ease.Linear))

                            .Append(humanPrize.transform.GetChild(0)
                                .GetComponent<Image>()
                                .DOFade(0, 0.3f)
                                .SetEase(Ease.Linear))

                            .Join(humanPrize.transform
                                .DOScale((Vector2)humanPrize.transform.localScale, 0.3f)
                                .SetEase(Ease.Linear))
                            .AppendInterval(2f)

                            .AppendCallback(() => { ImageActiveAction?.Invoke(); });
                    }

                    break;
                case Profile.InventoryType.Ball:
                    {
                        // Same reveal as the human branch, applied to the ball view.
                        ballImage.color = Color.white.WithAlpha(0);

                        DOTween.Sequence()
                            .Append(ballPrize.transform
                                .DOScale((Vector2)ballPrize.transform.localScale * 1.5f, 0.3f)
                                .SetEase(Ease.Linear))
                            .Join(ballImage
                                .DOColor(Color.white, 0.3f)
                                .SetEase(Ease.Linear))

                            .Append(ballPrize.transform.GetChild(0)
                                .GetComponent<Image>()
                                .DOFade(0, 0.3f)
                                .SetEase(Ease.Linear))

                            .Join(ballPrize.transform
                                .DOScale((Vector2)ballPrize.transform.localScale, 0.3f)
                                .SetEase(Ease.Linear))
                            .AppendInterval(2f)

                            .AppendCallback(() => { ImageActiveAction?.Invoke(); });
                    }

                    break;
            }
        };

        NoImageCollectAction = () =>
        {
            CollectCoin(callback);
        };

        // A free spin is collected as a gift. Otherwise, because inventoryType is never anything
        // but Human or Ball, coinCount alone picks the path. At 0 or below the prize image
        // animates. Above 0 the coins are counted.
        if (isGiftReward)
        {
            CollectGift(callback);
        }
        else if (coinCount <= 0 && inventoryType is Profile.InventoryType.Human or Profile.InventoryType.Ball)
        {
            ImageCollectFirstAction();
        }
        else
        {
            NoImageCollectAction();
        }
    }

    private void CollectSkin(Action callback)
    {
        // Moves skinEffectTransform onto the collect anchor and starts the skin particles. After
        // waiting collectSkinTime seconds, it advances the day, runs the callback and then stops
        // the particles.
        DOTween.Sequence()
            .AppendCallback(() =>
            {
                dailyReward.Highlight();
                skinEffectTransform.position = collectEffectTransform.position;
                skinEffectTransform.rotation = collectEffectTransform.rotation;

                collectSkinEffect.SetParticleState(true);
            })

            .AppendInterval(collectSkinTime)

            .AppendCallback(() =>
            {
                // The new day is saved before the callback runs. For example, a saved 9 becomes
                // 10, and with DAY_COUNT 7 the next Set makes cell 3 today.
                daysInGame++;
                PlayerPrefs.SetInt(ShopTestLogic.SHOP_DAY, daysInGame);
                CompanyAPI.GetInstance().firebase.Base.SetLevel(daysInGame);

                callback?.Invoke();

                collectSkinEffect.SetParticleState(false);
            });
    }

    private void CollectGift(Action callback)
    {
        // A free spin has no wait: a single callback adds a roulette spin to the saved count and
        // advances the day.
        collectSkinEffect.SetParticleState(false);

        DOTween.Sequence()
            .AppendCallback(() =>
            {
                // The stored count is read with a default of 0, so the first gift stores 1.
                PlayerPrefs.SetInt(Profile.Inst.ROULETTE_SPIN_COUNT_NAME,
                    PlayerPrefs.GetInt(Profile.Inst.ROULETTE_SPIN_COUNT_NAME, 0) + 1);

                daysInGame++;
                PlayerPrefs.SetInt(ShopTestLogic.SHOP_DAY, daysInGame);
                CompanyAPI.GetInstance().firebase.Base.SetLevel(daysInGame);

                callback?.Invoke();
            });
    }

    protected void CollectCoin(Action callback)
    {
        collectSkinEffect.SetParticleState(false);

        SoundManger.Instance?.Play(GameSoundType.CoinCollect);

        // The balance is captured now; the amount is added to the balance at the end.
        int startValue = Profile.Inst.GetCurrentCurrency(Profile.CurrencyType.Coin);
        // Copied now so the count-up and the final AddCoins use the same amount.
        int addAmount = coinCount;

        // The last value the count-up reported; a sound plays only when the value rises onto a
        // multiple of (int)(maxGainSkip / speed).
        int lastCount = 0;

        DOTween.Sequence()
            .AppendCallback(() =>
            {
                dailyReward.Highlight(coinAnimationInfo.scale);
                collectCoinEffect.SetParticleState(true);
            })

            .Append(DOVirtual.Int(0, addAmount, coinAnimationInfo.duration, v =>
            {
                if (v > lastCount)
                {
                    // With maxGainSkip 10 and speed 2 the step is 5, so values 5, 10 and 15 click.
                    // A frame that jumps from 4 to 11 plays no sound.
                    if (v % (int)(coinAnimationInfo.maxGainSkip / coinAnimationInfo.speed) == 0)
                    {
                        SoundManger.Instance?.Play(GameSoundType.CoinCollect);
                    }
                }

                lastCount = v;
            }))

            .AppendInterval(collectSkinTime)

            .AppendCallback(() =>
            {
                daysInGame++;
                PlayerPrefs.SetInt(ShopTestLogic.SHOP_DAY, daysInGame);
                CompanyAPI.GetInstance().firebase.Base.SetLevel(daysInGame);

                // Coins are added only after the count-up and the wait, together with the day
                // advance.
                Profile.Inst.AddCoins(addAmount);

                callback?.Invoke();
            })

            .AppendInterval(1f)
            .AppendCallback(() => { collectCoinEffect.SetParticleState(false); })
            .Play();
    }

    private void OnDestroy()
    {
        // GetComponent returns null when no Button is attached, and removal is skipped then.
        if (GetComponent<Button>())
        {
            GetComponent<Button>().onClick.RemoveAllListeners();
        }
    }
}
