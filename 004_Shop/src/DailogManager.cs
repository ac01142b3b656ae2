using UnityEngine;

/// <summary>
/// Dialog lines shown on a screen; Show logs the dialog asked for.
/// </summary>
public class DailogManager
{
    public static DailogManager Inst { get; } = new DailogManager();

    public DialogType Current { get; private set; } = DialogType.None;

    public void Show(DialogType dialogType)
    {
        Current = dialogType;
        Debug.Log("Dialog: " + dialogType);
    }
}

public enum DialogType
{
    None,
    Menu
}
