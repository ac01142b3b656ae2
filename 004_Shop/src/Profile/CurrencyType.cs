namespace Profile
{
/// <summary>
/// Tag of a wallet currency, read by the coin and key bars. Coins is the same value as Coin.
/// </summary>
public enum CurrencyType
{
    Coin,
    GameKey,
    ChallengeProgress,
    None,
    Coins = Coin
}
}
