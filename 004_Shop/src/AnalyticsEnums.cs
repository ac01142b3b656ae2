/// <summary>
/// Kind of ad shown.
/// </summary>
public enum ImpressionType
{
    RewardedVideo
}

/// <summary>
/// Where an ad impression was shown.
/// </summary>
public enum ImpressionPlace
{
    FirstLevelPassed,
    SecondLevelPassed,
    ThirdLevelPassed,
    LevelComplete
}

/// <summary>
/// Where a rewarded video was asked for.
/// </summary>
public enum RewardPlace
{
    KeyRewardButton
}
