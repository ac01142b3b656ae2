/// <summary>
/// Analytics event names used outside AnalyticsKeys.
/// </summary>
public static class AnalyticsCatalog
{
    public const string EVENT_PLAY_MISSION = "play_mission";
}
