using Shop;

public class RewardInfo
{
    /// <summary>
    /// shopItem starts null, and this class does not tie it to isSkin.
    /// </summary>
    public bool isSkin;
    public IShopItem shopItem;
    public int coinsCount;

    public int RewardAmount => coinsCount;

    public RewardType RewardType => isSkin ? RewardType.HumanReward : RewardType.CoinReward;

    /// <summary>
    /// Whether this reward is on offer now. The time offer (no-ads offer) is, until no-ads is owned.
    /// </summary>
    public bool IsAvaible(RewardType rewardType)
    {
        if (rewardType == RewardType.TimeOfferReward)
        {
            return !StatisticsManager.Instance.IsNoAds;
        }
        return rewardType == RewardType;
    }
}
