// Stand-in for the OneSignal Unity SDK 2.x (OneSignal, OneSignalPlatform, OSNotification,
// OSNotificationPermission): posted (scheduled) notifications are recorded and logged;
// the push prompt is answered "accepted". The state/result classes the game declares itself
// (OSNotificationOpenedResult, OSPermissionState, OneSignalAndroid, ...) are not repeated here, and
// nothing here refers to them (they live in the game's assembly).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>The SDK's per-platform bridge; here OneSignal records calls itself and calls nothing through it.</summary>
public interface OneSignalPlatform
{
}

public enum OSNotificationPermission { }

public class OSNotification
{
    public string notificationId;
    public string title;
    public string body;
    public string launchURL;
    public string rawPayload;
    public string smallIcon;
    public string largeIcon;
}

public class OneSignal
{
    public enum LOG_LEVEL { }

    public enum OSInFocusDisplayOption { }

    public delegate void PromptForPushNotificationsUserResponse(bool accepted);

    /// <summary>Every notification posted (scheduled) so far, as the data given to PostNotification.</summary>
    public static readonly List<Dictionary<string, object>> ScheduledNotifications = new List<Dictionary<string, object>>();

    public static void promptForPushNotificationsWithUserResponse(PromptForPushNotificationsUserResponse callback)
    {
        Debug.Log("[OneSignal] push notifications prompt: accepted");
        callback?.Invoke(true);
    }

    public static void PostNotification(Dictionary<string, object> data)
    {
        ScheduledNotifications.Add(new Dictionary<string, object>(data));
        Debug.Log("[OneSignal] notification scheduled: " + string.Join("; ", data.Select(p => p.Key + "=" + Describe(p.Value))));
    }

    /// <summary>As the SDK: clears the notifications shown on the device; scheduled ones stay recorded.</summary>
    public static void ClearOneSignalNotifications() => Debug.Log("[OneSignal] notifications cleared");

    private static string Describe(object value)
    {
        if (value is System.Collections.IDictionary map)
        {
            return "{" + string.Join(", ", map.Keys.Cast<object>().Select(k => k + ":" + Describe(map[k]))) + "}";
        }
        return Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
    }
}
