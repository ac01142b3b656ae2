/// <summary>
/// Holds whether the user was prompted, plus the notification permission status.
/// </summary>
public class OSPermissionState
{
    public bool hasPrompted;
    public OSNotificationPermission status;
}
