/// <summary>
/// The level being played, as screens and rewards see it.
/// </summary>
public static class GameContext
{
    public static int Level => StateController.GetCurrentLevel(LevelType.Main);

    /// <summary>
    /// The level an economic trigger (a revive) happens on.
    /// </summary>
    public static int TriggerLevel => Level;
}
