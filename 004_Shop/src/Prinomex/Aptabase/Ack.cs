/*
 * Sends session events through AnalyticsManager: a plain start event, and start or end events that
 * carry the seconds spent in the session.
 */
using System.Collections.Generic;

namespace Prinomex.Aptabase
{
    /// <summary>
    /// Session events of the company analytics, sent through AnalyticsManager.
    /// </summary>
    public static class Ack
    {
        public static void StartGame()
        {
            AnalyticsManager.LogEvent("start_game");
        }

        public static void LogSessionEnd(bool isStart, int secondsInSession)
        {
            // isStart picks the event name; both names carry the same secs_in_session parameter.
            AnalyticsManager.LogEvent(isStart ? "session_start" : "session_end",
                new List<CustomParameter> { new CustomParameter("secs_in_session", secondsInSession) });
        }
    }
}
