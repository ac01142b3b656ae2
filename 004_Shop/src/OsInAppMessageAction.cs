/// <summary>
/// Data of an in-app message click: name, url, first-click and closes-message flags.
/// </summary>
public class OSInAppMessageAction
{
    public string clickName;
    public string clickUrl;
    public bool firstClick;
    public bool closesMessage;
}
