using System.Collections.Generic;

/// <summary>
/// Short analytics events of the menu, sent through AnalyticsManager.
/// </summary>
public static class Analytics
{
    public static void PagesTimeLogEvent(string page, float seconds)
    {
        AnalyticsManager.LogEvent("page_time", new List<CustomParameter>
        {
            new CustomParameter { key = "page", stringValue = page },
            new CustomParameter { key = "seconds", doubleValue = seconds }
        });
    }

    public static void EmergencyLogEvent(string message)
    {
        AnalyticsManager.LogEvent(message);
    }
}
