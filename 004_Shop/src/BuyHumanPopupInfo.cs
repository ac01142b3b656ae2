using Shop;

/// <summary>
/// What the buy-hero popup offers (PlashkaInfo) and how long it stays after a purchase.
/// </summary>
public class BuyHumanPopupInfo
{
    public PlashkaInfo PlashkaInfo;
    public float TimeToHide;
}

public class PlashkaInfo
{
    public RewardType Type;
    public IShopItem ShopItem;
}
