/*
 * Checks through the running game that each won level schedules one OneSignal notification, by
 * reading the list that OneSignal.ScheduledNotifications keeps.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Xunit;
using static Game.Tests.Commands;

namespace Game.Tests.Ui
{
    public class NotificationsTests : UiGame
    {
        [Fact]
        public void EachWonLevelSchedulesTheNextMessage()
        {
            // Counting from the entries already present means earlier schedules don't matter, and
            // the new entry sits at index before.
            int before = OneSignal.ScheduledNotifications.Count;
            WinFromTheGameScreen();
            Assert.Equal(before + 1, OneSignal.ScheduledNotifications.Count);
            var first = OneSignal.ScheduledNotifications[before];
            var at = DateTime.Parse((string)first["send_after"], CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal);
            // Parsed as UTC, the send time must fall between 8 hours (less a minute of slack for
            // the test's own running time) and 24 hours from now.
            Assert.InRange(at, DateTime.UtcNow.AddHours(8).AddMinutes(-1), DateTime.UtcNow.AddHours(24));
            // The data id follows the wins: 1 after this first win, and 2 after the next level is
            // won below.
            Assert.Equal(1, ((Dictionary<string, object>)first["data"])["id"]);
            Assert.True(first.ContainsKey("headings") && first.ContainsKey("contents"));

            Do("click UI/Screens/EndScreen(Clone)/nextLevelButton", "wait 3");
            Score();
            Assert.Equal(before + 2, OneSignal.ScheduledNotifications.Count);
            Assert.Equal(2, ((Dictionary<string, object>)OneSignal.ScheduledNotifications[before + 1]["data"])["id"]);
        }
    }
}
