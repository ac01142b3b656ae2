using Firebase.Analytics;

using System;
using Integration.RemoteConfig;

namespace RALMEVIA.Core
{
    /// <summary>
    /// Remote settings of the level flow: the game's remote options (RemoteConfig, keys
    /// LevelForDailyReward and SpecialOffers*), the game's own defaults until those are fetched.
    /// </summary>
    public class RemoteConfigManager
    {
        public event Action OnInitialized
        {
            add => RemoteConfig.OnInitialized += value;
            remove => RemoteConfig.OnInitialized -= value;
        }

        public bool IsInitialized => RemoteConfig.IsInitialized;
        public int LevelForDailyReward => RemoteConfig.GetCurrent().LevelForDailyReward;
        public int KeysCount => KeysLevels.Length;
        public int[] KeysLevels { get; set; } = new int[0];
        public SpecialOffersSettings SpecialOffers { get; } = new SpecialOffersSettings();

        public class SpecialOffersSettings
        {
            public bool Enabled => RemoteConfig.GetCurrent().SpecialOffersEnabled;
            public bool IsIapDisabled => RemoteConfig.GetCurrent().SpecialOffersIsIapDisabled;
            public int LevelForOffer => RemoteConfig.GetCurrent().SpecialOffersLevelForOffer;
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
