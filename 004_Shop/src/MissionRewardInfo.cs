/*
 * Value type bundling a mission reward: gift flag, shop item or good, end time and display data.
 */
using System;
using Shop.CoolShop;

public struct MissionRewardInfo
{
    public bool isGift;
    public Shop.IShopItem item;
    public CoolShopGoods.CoolShopGood good;
    /// <summary>
    /// A default instance leaves endDateTime at DateTime.MinValue.
    /// </summary>
    public DateTime endDateTime;

    public bool wasCustomReward;
    public CoolShopGoods.GoodType goodType;
    public int itemCount;
    public bool markOnForm;
    public string postfix;
}
