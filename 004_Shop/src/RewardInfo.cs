using Shop;

public class RewardInfo
{
    /// <summary>
    /// shopItem starts null, and this class does not tie it to isSkin.
    /// </summary>
    public bool isSkin;
    public IShopItem shopItem;
    public int coinsCount;
}
