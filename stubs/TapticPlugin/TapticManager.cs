// Stand-in for the iOS taptic plugin (namespace TapticPlugin): only its ImpactFeedback and
// NotificationFeedback enums, which the game's TapticSettings names as field types.
namespace TapticPlugin
{
    public enum ImpactFeedback { }

    public enum NotificationFeedback { }
}
