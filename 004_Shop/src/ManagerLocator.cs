/// <summary>
/// The game's managers as the statistics read them: Level is the level LevelManager plays.
/// </summary>
public class ManagerLocator
{
    public static ManagerLocator Instance { get; } = new ManagerLocator();

    public Level Level => LevelManager.Instance.CurrentLevel;
}
