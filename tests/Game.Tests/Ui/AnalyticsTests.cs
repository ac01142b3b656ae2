/*
 * Checks analytics and statistics on the running game. Last returns the parameters of the most
 * recent logged event with a given name. The tests read the page-time and mission events, the
 * stored country, and the session and day counters that StatisticsManager keeps across restarts.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Firebase.Analytics;
using UnityEngine;
using Xunit;
using static Game.Tests.Commands;

namespace Game.Tests.Ui
{
    public class AnalyticsTests : UiGame
    {
        /// <summary>
        /// LINQ's Last throws when no event has the name, so a missing event fails the test.
        /// </summary>
        private static Dictionary<string, object> Last(string name) =>
            FirebaseAnalytics.LoggedEvents.Last(e => e.Name == name).Parameters;

        [Fact]
        public void TheMenuPageTimeIsLogged()
        {
            var page = Last("page_time");
            Assert.Equal("MenuScreen", page["page"]);
        }

        [Fact]
        public void TheCountryFromTheLocalLookupIsKeptAndEventsCarryTheirParameters()
        {
            Assert.True(Until(() => PlayerPrefs.GetString("country") == "US"));
            // Logged as "Mission_Play" but found as "mission_play", so the name is lower-cased on
            // the way.
            AnalyticsManager.LogEvent("Mission_Play", new List<CustomParameter> { new CustomParameter("mission", "mScoreNGoals") });
            var e = Last("mission_play");
            Assert.Equal("mScoreNGoals", e["mission"]);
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

            // Thirty hours back crosses into a new day, so the next start counts DaysInGame as 1
            // and the session as 3.
            stats.LastDailyOpenTime = DateTime.Now.AddHours(-30).ToString();
            Restart();
            Assert.Equal(1, StatisticsManager.Instance.DaysInGame);
            Assert.Equal(3, StatisticsManager.Instance.SessionId);
        }

        [Fact]
        public void TheStageNameNamesTheStageTheBallReached()
        {
            var level = LevelManager.Instance.CurrentLevel;
            // Set twice on the same first stage, the name still ends in 1/1.
            for (int i = 0; i < 2; i++) UnityEngine.Object.FindObjectOfType<Ball>().SetBallOnNewStage(level.Stages[0], false);
            Assert.Equal(LevelManager.Instance.CurrentLevelType + " " + level.Stages[0].name + " 1/1", StatisticsManager.Instance.CurrentStageName);
        }
    }
}
