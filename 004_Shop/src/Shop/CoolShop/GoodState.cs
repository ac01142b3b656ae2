namespace Shop.CoolShop
{
/// <summary>
/// Shown state of a good or of one of its unlock tasks.
/// </summary>
public enum GoodState
{
    Undefined,
    Locked,
    Unlocked
}

/// <summary>
/// A good still to be had (Default) or already owned.
/// </summary>
public enum ShopItemState
{
    Default,
    Unlocked
}
}
