/// <summary>
/// Holds a notification action's id and its type, Opened or ActionTaken.
/// </summary>
public class OSNotificationAction
{
    
    public enum ActionType
    {
        Opened,
        ActionTaken
    }

    public string actionID;
    public ActionType type;

}
