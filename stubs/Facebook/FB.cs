// Stand-in for the Facebook SDK (Facebook.Unity.FB): Init succeeds at once; each app event is
// logged and kept in FB.LoggedEvents.
using System.Collections.Generic;
using System.Linq;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);

    public static class FB
    {
        /// <summary>Every app event logged so far: name, value to sum, parameters.</summary>
        public static readonly List<(string Name, float? ValueToSum, Dictionary<string, object> Parameters)> LoggedEvents =
            new List<(string Name, float? ValueToSum, Dictionary<string, object> Parameters)>();

        public static bool IsInitialized { get; private set; }

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            IsInitialized = true;
            UnityEngine.Debug.Log("[Facebook] Init");
            onInitComplete?.Invoke();
        }

        public static void ActivateApp() => UnityEngine.Debug.Log("[Facebook] ActivateApp");

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            var copy = parameters == null ? new Dictionary<string, object>() : new Dictionary<string, object>(parameters);
            LoggedEvents.Add((logEvent, valueToSum, copy));
            UnityEngine.Debug.Log("[Facebook] " + logEvent + (valueToSum.HasValue ? " " + valueToSum.Value : "") +
                (copy.Count == 0 ? "" : " {" + string.Join(", ", copy.Select(p => p.Key + "=" + p.Value)) + "}"));
        }
    }
}
