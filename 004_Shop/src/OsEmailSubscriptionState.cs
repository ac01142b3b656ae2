/// <summary>
/// Email subscription data: user id, address and subscribed flag.
/// </summary>
public class OSEmailSubscriptionState
{
    public string emailUserId;
    public string emailAddress;
    public bool subscribed;
}
