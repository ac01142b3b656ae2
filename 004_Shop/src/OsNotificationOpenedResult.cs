/// <summary>
/// Pairs a notification action with the notification it belongs to.
/// </summary>
public class OSNotificationOpenedResult
{
    public OSNotificationAction action;
    public OSNotification notification;
}
