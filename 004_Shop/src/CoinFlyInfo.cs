/// <summary>
/// Coin-fly settings shared by the reward buttons; NeedForceCoinReward shows every reward as
/// coins.
/// </summary>
public class CoinFlyInfo
{
    public static CoinFlyInfo Instance { get; } = new CoinFlyInfo();

    public bool NeedForceCoinReward;
}
