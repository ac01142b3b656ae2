/// <summary>
/// Pairs a from and a to push subscription state.
/// </summary>
public class OSSubscriptionStateChanges
{
    public OSSubscriptionState to;
    public OSSubscriptionState from;
}
