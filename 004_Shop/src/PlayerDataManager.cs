using UnityEngine;

/// <summary>
/// Short messages to the player.
/// </summary>
public static class PlayerDataManager
{
    /// <summary>
    /// The message shown last.
    /// </summary>
    public static string LastPopupMessage { get; private set; }

    public static void ShowPopup(string message)
    {
        LastPopupMessage = message;
        Debug.Log("Popup: " + message);
    }
}
