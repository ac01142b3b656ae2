/// <summary>
/// Kind of a reward, shared by the popups that give one.
/// </summary>
public enum RewardType
{
    Coins,
    CoinsMinor,
    Human,
    Ball,
    FreeSpin,
    CoinReward,
    FirstLevelCompleteReward,
    SecondLevelCompleteReward,
    ThirdLevelCompleteReward,
    WatchVideoCoinReward,
    HumanReward,
    TimeOfferReward
}
