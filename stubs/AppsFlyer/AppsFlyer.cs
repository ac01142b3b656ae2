// Stand-in for the AppsFlyer SDK (AppsFlyerSDK.AppsFlyer): each in-app event is logged
// and kept in AppsFlyer.LoggedEvents.
using System.Collections.Generic;
using System.Linq;

namespace AppsFlyerSDK
{
    public class AppsFlyer
    {
        /// <summary>Every event sent so far, with its values.</summary>
        public static readonly List<(string Name, Dictionary<string, string> Values)> LoggedEvents =
            new List<(string Name, Dictionary<string, string> Values)>();

        public static void sendEvent(string eventName, Dictionary<string, string> eventValues)
        {
            var copy = eventValues == null ? new Dictionary<string, string>() : new Dictionary<string, string>(eventValues);
            LoggedEvents.Add((eventName, copy));
            UnityEngine.Debug.Log("[AppsFlyer] " + eventName + (copy.Count == 0 ? "" :
                " {" + string.Join(", ", copy.Select(p => p.Key + "=" + p.Value)) + "}"));
        }
    }
}
