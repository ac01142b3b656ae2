/// <summary>
/// None is zero. MainGame is a usual run, Rebirth a run replayed after a reborn, BirthDay the
/// birthday challenge.
/// </summary>
public enum ChallengeType
{
    None,
    MainGame,
    Rebirth,
    BirthDay
}
