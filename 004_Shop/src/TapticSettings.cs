using System;

[Serializable]
public class TapticSettings
{
    public bool iosSelection;
    /// <summary>
    /// Each iOS feedback enum has its own separate on/off flag beside it.
    /// </summary>
    public bool isImpact;
    public TapticPlugin.ImpactFeedback iosImpact;
    public bool isNotification;
    public TapticPlugin.NotificationFeedback iosNotification;
    public int androidMilliseconds;
}
