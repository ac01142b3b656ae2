using Firebase.Analytics;

using System;

namespace RALMEVIA.Core
{
    /// <summary>
    /// Remote settings of the level flow, with the game's own defaults; they count as fetched.
    /// </summary>
    public class RemoteConfigManager
    {
        public event Action OnInitialized;

        public bool IsInitialized { get; } = true;
        public int LevelForDailyReward { get; set; } = 15;
        public int KeysCount => KeysLevels.Length;
        public int[] KeysLevels { get; set; } = new int[0];
        public SpecialOffersSettings SpecialOffers { get; } = new SpecialOffersSettings();

        public class SpecialOffersSettings
        {
            public bool Enabled { get; set; }
            public bool IsIapDisabled { get; set; }
            public int LevelForOffer { get; set; }
        }
    }

    /// <summary>
    /// Remote analytics: events go to Firebase Analytics.
    /// </summary>
    public class RemoteAnalytics
    {
        public void LogEvent(string eventName) => FirebaseAnalytics.LogEvent(eventName);
    }

    public static class FirebaseInitializer
    {
        public static RemoteConfigManager RCManager { get; } = new RemoteConfigManager();
        public static RemoteAnalytics Analytics { get; } = new RemoteAnalytics();
    }
}
