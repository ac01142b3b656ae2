/// <summary>
/// Attribution events for completed missions, sent through AnalyticsManager.
/// </summary>
public class AdjustManager
{
    public static AdjustManager Instance { get; } = new AdjustManager();

    /// <summary>
    /// Sent once per mission type name.
    /// </summary>
    public void TrackMissionCompletedEvent(string eventName)
    {
        if (UnityEngine.PlayerPrefs.GetInt("adjust_" + eventName, 0) == 1)
        {
            return;
        }

        UnityEngine.PlayerPrefs.SetInt("adjust_" + eventName, 1);
        AnalyticsManager.LogEvent(eventName);
    }

    public void TrackMissionCompletedEventEveryTime(MissionType missionType)
    {
        AnalyticsManager.LogEvent(MissionCompletedEvent.GetTypeName(missionType) + "_every_time");
    }
}

public static class MissionCompletedEvent
{
    public static string GetTypeName(MissionType missionType)
    {
        return "mission_completed_" + missionType.ToString().ToLower();
    }
}
