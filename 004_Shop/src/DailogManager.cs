using UnityEngine;

/// <summary>
/// Dialog lines shown on a screen; Show logs the dialog asked for.
/// </summary>
public class DailogManager
{
    public static DailogManager Inst { get; } = new DailogManager();

    public void Show(DialogType dialogType)
    {
        Debug.Log("Dialog: " + dialogType);
    }
}

public enum DialogType
{
    Menu
}
