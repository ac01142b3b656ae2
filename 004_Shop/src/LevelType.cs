/// <summary>
/// Enum of level kinds; None is zero, so it is the default value.
/// </summary>
public enum LevelType
{
    None,
    Game,
    Bonus,
    Challenge,
    Chest,
    Reborn,
    Pregenerated,
    Infinity,
    Main,
    Win,
    BirthdayChallenge,
    ChallengeBaloon,
    ChallengeIceWater,
    ChallengeTraffic,
    ChallengeTutorial
}
