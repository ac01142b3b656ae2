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
}
