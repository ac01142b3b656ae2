/// <summary>
/// idle is zero: a coin waits on its stage until it is collected and flies away.
/// </summary>
public enum CoinStatus
{
    idle,
    fly
}
