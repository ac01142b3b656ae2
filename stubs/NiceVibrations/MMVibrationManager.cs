// Stand-in for NiceVibrations (MoreMountains.NiceVibrations: MMVibrationManager, HapticTypes): no
// device vibrates here; each haptic played while haptics are active is logged and counted.
namespace MoreMountains.NiceVibrations
{
    public enum HapticTypes { Selection, Success, Warning, Failure, LightImpact, MediumImpact, HeavyImpact, RigidImpact, SoftImpact, None }

    public static class MMVibrationManager
    {
        private static bool hapticsActive = true;

        /// <summary>How many haptics were played (logged) so far.</summary>
        public static int PlayedCount { get; private set; }

        public static HapticTypes? LastHaptic { get; private set; }

        public static void SetHapticsActive(bool status)
        {
            hapticsActive = status;
            UnityEngine.Debug.Log("[NiceVibrations] haptics active: " + status);
        }

        public static void Haptic(HapticTypes type, bool defaultToRegularVibrate = false, bool alsoRumble = false, UnityEngine.MonoBehaviour coroutineSupport = null, int controllerID = -1)
        {
            if (!hapticsActive || type == HapticTypes.None)
            {
                return;
            }
            // The library vibrates the device; this stub only counts and logs, and TransientHaptic
            // below leaves LastHaptic unchanged.
            PlayedCount++;
            LastHaptic = type;
            UnityEngine.Debug.Log("[NiceVibrations] haptic " + type);
        }

        public static void TransientHaptic(float intensity, float sharpness, bool alsoRumble = false, UnityEngine.MonoBehaviour coroutineSupport = null, int controllerID = -1)
        {
            if (!hapticsActive)
            {
                return;
            }
            PlayedCount++;
            UnityEngine.Debug.Log("[NiceVibrations] transient haptic intensity " + intensity + " sharpness " + sharpness);
        }
    }
}
