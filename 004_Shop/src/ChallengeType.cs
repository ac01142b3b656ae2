/// <summary>
/// None is zero. MainGame is a usual run, Rebirth a run replayed after a reborn; the rest name the
/// challenge stages.
/// </summary>
public enum ChallengeType
{
    None,
    MainGame,
    Rebirth,
    BirthDay,
    HumanShoot,
    AimShoot,
    UsualSequence
}
