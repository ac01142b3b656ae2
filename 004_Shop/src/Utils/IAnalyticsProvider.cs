namespace Utils
{
    /// <summary>
    /// Sends a design event (a colon-separated event id).
    /// </summary>
    public interface IAnalyticsProvider
    {
        void LogDesignEvent(string eventId);
    }

    /// <summary>
    /// Design events through AnalyticsManager.
    /// </summary>
    public class AnalyticsManagerProvider : IAnalyticsProvider
    {
        public void LogDesignEvent(string eventId)
        {
            AnalyticsManager.LogEvent(eventId);
        }
    }
}
