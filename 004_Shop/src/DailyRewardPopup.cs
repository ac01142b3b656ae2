/// <summary>
/// The daily reward popup's PlayerPrefs flag: 0 while today's reward can still be offered.
/// </summary>
public static class DailyRewardPopup
{
    public const string PREF_KEY = "daily_reward_popup_claimed";
}
