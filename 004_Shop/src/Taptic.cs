/*
 * Static switch for haptics: the on/off choice is stored in PlayerPrefs, off by default, and
 * passed to MMVibrationManager each time it is set. Each play method here checks it before
 * vibrating.
 */
using MoreMountains.NiceVibrations;
using UnityEngine;

public static class Taptic {
    public static bool IsEnabled {
        get {
            // PlayerPrefs is read on every call, so a value written under the same key elsewhere
            // takes effect at once.
            return PlayerPrefs.GetInt("Taptics", 0) == 1;
        }
        set {
            // Storing the choice and setting the manager together keeps the two in step.
            PlayerPrefs.SetInt("Taptics", value ? 1 : 0);
            MMVibrationManager.SetHapticsActive(value);
        }
    }

    public static void Vibrate(TapticSettings tapticSettings) {
        if(IsEnabled) {
            MMVibrationManager.Haptic(tapticSettings.HapticType,
                tapticSettings.AddDefaultAmplitudeAndFrequency,
                tapticSettings.Instant,
                null,
                tapticSettings.Duration);
        }
    }

    /// <summary>
    /// Plays one haptic of the given type when haptics are on.
    /// </summary>
    public static void TryPlay(HapticTypes hapticType) {
        if(IsEnabled) {
            MMVibrationManager.Haptic(hapticType);
        }
    }

    public static void Selection() {
        if(IsEnabled) {
            MMVibrationManager.TransientHaptic(1f, 0.6f, true);
        }
    }
}
