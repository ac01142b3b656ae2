/// <summary>
/// GotDataMain is true once the main scene's player data (StatisticsManager) is ready.
/// </summary>
public static class SceneController
{
    public static bool GotDataMain => StatisticsManager.Instance != null;
}
