/// <summary>
/// Names of the match events sent for a level.
/// </summary>
public static class LevelDataAnalyticsManager
{
    public enum MatchEvent
    {
        MatchFail
    }
}
