using UnityEngine;

/// <summary>
/// The player's data-deletion request.
/// </summary>
public static class DataCollector
{
    /// <summary>
    /// Logs the request with the user's id (the device's); send says whether a mail should go out
    /// (the menu passes false).
    /// </summary>
    public static void OnGetUserIdAndSendEmail(string content, bool send)
    {
        Debug.Log($"Data deletion request ({(send ? "mail" : "no mail")}) of user {SystemInfo.deviceUniqueIdentifier}: {content}");
    }
}
