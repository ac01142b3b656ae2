using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Firebase.Analytics;
using Integration.RemoteConfig;
using Integration.RemoteConfig.OptionsMonitor;
using UnityEngine;
using Xunit;
using static Game.Tests.Commands;

namespace Game.Tests.Ui
{
    public class AnalyticsTests : UiGame
    {
        private static Dictionary<string, object> Last(string name) =>
            FirebaseAnalytics.LoggedEvents.Last(e => e.Name == name).Parameters;

        [Fact]
        public void TheMenuPageTimeIsLoggedWithTheStandardParameters()
        {
            var page = Last("page_time");
            Assert.Equal("MenuScreen", page["page"]);
            Assert.Equal(1L, Convert.ToInt64(page["level_number"]));
            Assert.Equal(1L, Convert.ToInt64(page["session_id"]));
            Assert.Equal("1.0", page["app_version"]);
        }

        [Fact]
        public void EventsCarryTheCountryFromTheLocalLookupAndItIsKept()
        {
            Assert.True(Until(() => PlayerPrefs.GetString("country") == "US"));
            AnalyticsManager.LogEvent("Mission_Play", new List<CustomParameter> { new CustomParameter("mission", "mScoreNGoals") });
            var e = Last("mission_play");
            Assert.Equal("mScoreNGoals", e["mission"]);
            Assert.Equal("US-US", e["country"]);

            AnalyticsManager.LogEvent("bare", null, false, false);
            Assert.Empty(Last("bare"));
        }

        [Fact]
        public void StatisticsCountSessionsAndDaysAcrossRestarts()
        {
            var stats = StatisticsManager.Instance;
            Assert.True(stats.IsFirstOpen);
            Assert.Equal(1, stats.SessionId);
            var firstOpen = stats.FirstOpenTime;
            Assert.NotEmpty(firstOpen);

            Restart();
            stats = StatisticsManager.Instance;
            Assert.False(stats.IsFirstOpen);
            Assert.Equal(2, stats.SessionId);
            Assert.Equal(firstOpen, stats.FirstOpenTime);
            Assert.Equal(0, stats.DaysInGame);

            stats.LastDailyOpenTime = DateTime.Now.AddHours(-30).ToString();
            Restart();
            Assert.Equal(1, StatisticsManager.Instance.DaysInGame);
            Assert.Equal(3, StatisticsManager.Instance.SessionId);
        }

        [Fact]
        public void RemoteConfigReadsTheFileAndKeepsTheDefaultsForTheRest()
        {
            var monitor = new FirebaseRemoteOptionsMonitor<RemoteConfig>();
            bool updated = false;
            monitor.OnUpdated += (s, a) => updated = true;
            monitor.Initialize();
            Assert.Equal(99999, monitor.CurrentValue.MinGameBetweenAds);
            Assert.True(Until(() => updated));

            var options = monitor.CurrentValue;
            Assert.Equal(3, options.MinGameBetweenAds);
            Assert.Equal(12.5f, options.MinTimeBetweenAds);
            Assert.Equal("B", options.TestGroup);
            Assert.Equal(0, options.IsEmoji);
            Assert.Equal(99999, options.MinLevelForBanner);
            Assert.Equal("-1", options.CrossPromoFeature);
        }
    }
}
