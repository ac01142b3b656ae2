/*
 * Logs level-flow, buy-human popup and free-key events to Firebase Analytics without parameters.
 * Some methods log a fixed name; others append a level name, level number, human id or value to
 * it, so each distinct value becomes its own event.
 */
using Firebase.Analytics;

namespace RALMEVIA.Analytics
{
    /// <summary>
    /// Level-flow analytics events, logged through Firebase Analytics.
    /// </summary>
    public class FirebaseManager
    {
        public static FirebaseManager Instance { get; } = new FirebaseManager();

        public void SendAdjustLevelGoal(string levelName) => FirebaseAnalytics.LogEvent("level_goal_" + levelName);

        /// <summary>
        /// The number arrives as an object, so its ToString text is appended; a null appends
        /// nothing.
        /// </summary>
        public void LogLvlFinishEvent(object levelSerialNumber) => FirebaseAnalytics.LogEvent("level_finish_" + levelSerialNumber);

        public void SendBuyHumanPopupMissed() => FirebaseAnalytics.LogEvent("buy_human_popup_missed");

        public void SendRewardAdsViewed_HumanPopup() => FirebaseAnalytics.LogEvent("reward_ads_viewed_human_popup");

        public void SendFreeKeyObtained() => FirebaseAnalytics.LogEvent("free_key_obtained");

        public void SendBuyHumanPopupViewed(string humanId) => FirebaseAnalytics.LogEvent("buy_human_popup_viewed_" + humanId);
    }

    /// <summary>
    /// Names of analytics events.
    /// </summary>
    public static class FBConstants
    {
        public const string DayOfferShow = "day_offer_show";
    }

    /// <summary>
    /// Sends a named value to the analytics log.
    /// </summary>
    public static class HyperlytisSender
    {
        /// <summary>
        /// Joins key and value with an underscore: key "keys" and value 2 log "keys_2".
        /// </summary>
        public static void SetValue(string key, int value) => FirebaseAnalytics.LogEvent(key + "_" + value);
    }
}
