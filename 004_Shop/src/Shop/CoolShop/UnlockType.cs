namespace Shop.CoolShop
{
/// <summary>
/// Kind of an unlock task; the members follow CoolShopGoods.Currency one to one, in its order.
/// </summary>
public enum UnlockType
{
    Coins,
    AdsWatching,
    Keys,
    InstagramFollowing,
    Challenge,
    SpecialMissions,
    Daily,
    Monetization
}
}
