using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// The chest screen of the keys (PopupType.GameKey): each reward button holds a reward rolled from
/// GameKeyReward (coins, or a locked hero or ball). Opening one spends a key and grants its reward.
/// OnAllKeySpend is raised when the keys have been spent, and the popup then closes.
/// </summary>
public class GameKeyPopupScreen : BasePopup
{
    public static event Action OnAllKeySpend;

    [SerializeField] private List<GameKeyRewardButton> rewardButtons;
    [SerializeField] private GameKeyReward gameKeyReward;
    [SerializeField] private float closeDelay = 1f;

    private readonly Dictionary<GameKeyRewardButton, RewardInfo> rewards = new Dictionary<GameKeyRewardButton, RewardInfo>();

    public override void Show(object info = null, Action hidedCallback = null)
    {
        base.Show(info, hidedCallback);

        rewards.Clear();
        foreach (GameKeyRewardButton rewardButton in rewardButtons)
        {
            rewardButton.OnRewarded -= RewardButtonOnRewarded;
            rewardButton.OnRewarded += RewardButtonOnRewarded;
            rewards[rewardButton] = RollReward();
            rewardButton.SetReward(rewards[rewardButton]);
            rewardButton.IsEnabled = true;
        }
    }

    private RewardInfo RollReward()
    {
        if (UnityEngine.Random.value < gameKeyReward.skinChance)
        {
            Shop.IShopItem skin = UnityEngine.Random.value < gameKeyReward.humanChance ? Profile.Inst.NextRandomHuman : Profile.Inst.NextRandomBall;
            // With every skin of that kind owned, or this one in the chest already, the chest holds
            // coins.
            if (skin != null && !rewards.Values.Any(r => r.isSkin && r.shopItem.InventoryId == skin.InventoryId))
            {
                return new RewardInfo { isSkin = true, shopItem = skin };
            }
        }

        int steps = gameKeyReward.step > 0f ? Mathf.FloorToInt((gameKeyReward.endCoinsValue - gameKeyReward.beginCoinsValue) / gameKeyReward.step) : 0;
        return new RewardInfo { coinsCount = Mathf.RoundToInt(gameKeyReward.beginCoinsValue + gameKeyReward.step * UnityEngine.Random.Range(0, steps + 1)) };
    }

    private void RewardButtonOnRewarded(GameKeyRewardButton rewardButton)
    {
        RewardInfo reward = rewards[rewardButton];
        if (!rewardButton.IsEnabled || Profile.Inst.GetCurrentCurrency(Profile.CurrencyType.GameKey) < 1)
        {
            return;
        }

        Profile.Inst.AddKeys(-1);
        if (reward.isSkin)
        {
            Profile.Inst.GiveItem(new Profile.Item(reward.shopItem.InventoryId, reward.shopItem.InventoryType));
        }
        else
        {
            Profile.Inst.AddCoins(reward.coinsCount);
        }
        rewardButton.ShowReward(true);
        rewardButton.IsEnabled = false;

        if (Profile.Inst.GetCurrentCurrency(Profile.CurrencyType.GameKey) < 1)
        {
            OnAllKeySpend?.Invoke();
            DOVirtual.DelayedCall(closeDelay, OnCloseClicked);
        }
    }
}
