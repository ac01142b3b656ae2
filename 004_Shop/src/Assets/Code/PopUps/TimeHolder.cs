/*
 * Keeps OfferPopup.LeftTime across sessions. WriteTime stores it together with the UTC ticks of
 * that moment. CallParser then subtracts the seconds passed since that write, so the offer keeps
 * counting down while the app is closed.
 */
using System;
using UnityEngine;

namespace Assets.Code.PopUps
{
    /// <summary>
    /// Saves the offer countdown with the moment it was written, and reads it back as the time
    /// still left.
    /// </summary>
    public class TimeHolder
    {
        private const string OFFER_LEFT_TIME_KEY = "offer_left_time";
        private const string OFFER_WRITE_TIME_KEY = "offer_write_time";

        public static TimeHolder Instance { get; } = new TimeHolder();

        public void CallParser()
        {
            var leftTime = PlayerPrefs.GetFloat(OFFER_LEFT_TIME_KEY, 0f);
            var writeTicks = PlayerPrefs.GetString(OFFER_WRITE_TIME_KEY, "");
            // No stored or readable ticks (nothing written yet) resets the countdown to zero.
            if (!long.TryParse(writeTicks, out long ticks))
            {
                OfferPopup.LeftTime = 0f;
                return;
            }

            // For example, 600 s written and read 250 s later leaves 350 s; read after 700 s, it
            // is clamped to 0.
            var passed = (float)(DateTime.UtcNow - new DateTime(ticks, DateTimeKind.Utc)).TotalSeconds;
            OfferPopup.LeftTime = Mathf.Max(0f, leftTime - passed);
        }

        public void WriteTime()
        {
            PlayerPrefs.SetFloat(OFFER_LEFT_TIME_KEY, OfferPopup.LeftTime);
            PlayerPrefs.SetString(OFFER_WRITE_TIME_KEY, DateTime.UtcNow.Ticks.ToString());
        }
    }
}
