/// <summary>
/// The daily reward popup's PlayerPrefs flag: 0 while today's reward can still be offered. It is
/// the daily popup's own claim flag (DailyPopup.PREF_KEY), written when today's reward is claimed.
/// </summary>
public static class DailyRewardPopup
{
    public static string PREF_KEY => DailyPopup.PREF_KEY;
}
