/// <summary>
/// Level layout numbers the stage bars use.
/// </summary>
public static class LevelBalance
{
    /// <summary>
    /// Every BonusAfterLevels-th level is a bonus level with no stage bar.
    /// </summary>
    public static int BonusAfterLevels = 5;
    public static int UsualLevelStageCount = 5;
    public static int WindyAndSnowyLevelStageCount = 5;
}
