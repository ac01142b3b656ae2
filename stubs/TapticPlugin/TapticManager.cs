// Stand-in for the iOS taptic plugin (namespace TapticPlugin: ImpactFeedback, NotificationFeedback,
// TapticManager): no Taptic Engine here; each feedback is logged.
namespace TapticPlugin
{
    public enum ImpactFeedback { Light, Medium, Heavy }

    public enum NotificationFeedback { Success, Warning, Error }

    public static class TapticManager
    {
        public static bool IsSupported() => false;

        public static void Impact(ImpactFeedback feedback) => UnityEngine.Debug.Log("[Taptic] impact " + feedback);

        public static void Notification(NotificationFeedback feedback) => UnityEngine.Debug.Log("[Taptic] notification " + feedback);

        public static void Selection() => UnityEngine.Debug.Log("[Taptic] selection");
    }
}
