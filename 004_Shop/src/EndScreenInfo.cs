/// <summary>
/// Plain data for an end screen: coins, multiplier, skin name and challenge score.
/// </summary>
public class EndScreenInfo
{
    public int coinsCount;
    public int coinMultiplier;
    public string skinName;
    public int challengeScore;
}
