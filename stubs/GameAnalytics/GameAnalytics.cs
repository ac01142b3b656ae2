// Stand-in for the GameAnalytics SDK (GameAnalyticsSDK: GameAnalytics, GAProgressionStatus): each
// event is logged and kept in GameAnalytics.LoggedEvents.
using System.Collections.Generic;

namespace GameAnalyticsSDK
{
    public enum GAProgressionStatus { Undefined = 0, Start = 1, Complete = 2, Fail = 3 }

    public class GameAnalytics
    {
        /// <summary>Every event logged so far, as a readable line ("design:shop:open=1", "progression:Complete:level_3").</summary>
        public static readonly List<string> LoggedEvents = new List<string>();

        public static bool Initialized { get; private set; }

        public static void Initialize()
        {
            Initialized = true;
            UnityEngine.Debug.Log("[GameAnalytics] Initialize");
        }

        public static void NewDesignEvent(string eventName) => Record("design:" + eventName);

        public static void NewDesignEvent(string eventName, float eventValue) => Record("design:" + eventName + "=" + eventValue);

        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01) =>
            Record("progression:" + progressionStatus + ":" + progression01);

        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, string progression02) =>
            Record("progression:" + progressionStatus + ":" + progression01 + ":" + progression02);


        private static void Record(string line)
        {
            LoggedEvents.Add(line);
            UnityEngine.Debug.Log("[GameAnalytics] " + line);
        }
    }
}
