/// <summary>
/// The level being played, as screens and rewards see it.
/// </summary>
public static class GameContext
{
    public static int Level => StateController.MaxLevel;

    /// <summary>
    /// The level an economic trigger (a revive) happens on.
    /// </summary>
    public static int TriggerLevel => Level;
}
