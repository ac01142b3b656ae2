/*
 * Pauses scaled game time while the app lacks focus and restores normal speed on regaining it.
 */
using UnityEngine;

public class BackgroundSuspender : MonoBehaviour
{
    private void OnApplicationFocus(bool hasFocus)
    {
        Time.timeScale = hasFocus ? 1f : 0f;
    }
}
