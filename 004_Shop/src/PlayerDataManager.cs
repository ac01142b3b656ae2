using UnityEngine;

/// <summary>
/// Short messages to the player.
/// </summary>
public static class PlayerDataManager
{
    public static void ShowPopup(string message)
    {
        Debug.Log("Popup: " + message);
    }
}
