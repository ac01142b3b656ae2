using System;
using System.Collections.Generic;

/// <summary>
/// A prize: coins (CoinCount) or a skin (Name is the good's id).
/// </summary>
[Serializable]
public class Reward
{
    public RewardType Type;
    public float CoinCount;
    public string Name;

    /// <summary>
    /// The rewards this one holds: itself.
    /// </summary>
    public IEnumerable<Reward> Get()
    {
        yield return this;
    }
}
