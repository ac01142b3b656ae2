/// <summary>
/// Groups the permission, push subscription and email subscription states.
/// </summary>
public class OSPermissionSubscriptionState
{
    public OSPermissionState permissionStatus;
    public OSSubscriptionState subscriptionStatus;
    public OSEmailSubscriptionState emailSubscriptionStatus;
}
