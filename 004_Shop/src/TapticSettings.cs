/*
 * Serializable haptic settings: iOS selection, impact and notification choices, an Android
 * millisecond value, and a NiceVibrations haptic type with its options.
 */
using System;
using MoreMountains.NiceVibrations;

[Serializable]
public class TapticSettings
{
    public bool iosSelection;
    public bool isImpact;
    public TapticPlugin.ImpactFeedback iosImpact;
    public bool isNotification;
    public TapticPlugin.NotificationFeedback iosNotification;
    public int androidMilliseconds;

    public HapticTypes HapticType;
    public bool AddDefaultAmplitudeAndFrequency;
    public bool Instant;
    public int Duration;
}
