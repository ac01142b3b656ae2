/// <summary>
/// Push subscription data: user setting, user id, push token and subscribed flag.
/// </summary>
public class OSSubscriptionState
{
    public bool userSubscriptionSetting;
    public string userId;
    public string pushToken;
    public bool subscribed;
}
