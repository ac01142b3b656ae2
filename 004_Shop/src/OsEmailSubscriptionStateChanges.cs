/// <summary>
/// Pairs a from and a to email subscription state.
/// </summary>
public class OSEmailSubscriptionStateChanges
{
    public OSEmailSubscriptionState to;
    public OSEmailSubscriptionState from;
}
