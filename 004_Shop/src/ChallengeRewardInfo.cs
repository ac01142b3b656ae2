using System;

/// <summary>
/// Prize of a challenge: the reward shown in the welcome popup, and the score tier the end screen
/// pays from (reward per point, hero points, coins), reached at minScore.
/// </summary>
[Serializable]
public class ChallengeRewardInfo
{
    public Reward Reward;
    public float CoinCount;
    public int minScore;
    public int reward;
    public int persScore;
    public string persScoreSprite;
    public int coins;
}
