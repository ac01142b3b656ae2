using System;
using Shop.CoolShop;

/// <summary>
/// Renaming fields loses values already saved under the old names in assets.
/// </summary>
[Serializable]
public class DailyRewardInfo
{
    public Profile.InventoryType inventoryType;
    public CoolShopGoods.GoodType goodType;
    public bool isGift;
    public int coinAmount;

    [NonSerialized] private Reward reward;

    public float CoinCount => coinAmount;

    /// <summary>
    /// The day's prize: a spin for a gift, else coins when coinAmount is set, else the skin of
    /// goodType (Name is the good's id).
    /// </summary>
    public Reward Reward
    {
        get
        {
            if (reward == null)
            {
                RewardType type = isGift ? RewardType.FreeSpin
                    : coinAmount > 0 ? RewardType.Coins
                    : inventoryType == Profile.InventoryType.Ball ? RewardType.Ball : RewardType.Human;
                CoolShopSettings settings = CoolShopSettings.GetCurrentCoolShopSettings();
                CoolShopGoods.CoolShopGood good = settings != null && settings.CoolShopGoods != null
                    ? settings.CoolShopGoods.Goods.Find(value => value.GoodType == goodType)
                    : null;
                reward = new Reward { Type = type, CoinCount = coinAmount, Name = good != null ? good.InventoryId : goodType.ToString() };
            }
            return reward;
        }
        set { reward = value; }
    }
}
