using UnityEngine;

/// <summary>
/// Game flags kept in PlayerPrefs.
/// </summary>
public static class GamePlayPrefs
{
    /// <summary>
    /// Set when an interstitial should show on the next screen; cleared once it is shown.
    /// </summary>
    public static bool IsNeedShowAdvOnNextScreen
    {
        get { return PlayerPrefs.GetInt("IsNeedShowAdvOnNextScreen", 0) == 1; }
        set { PlayerPrefs.SetInt("IsNeedShowAdvOnNextScreen", value ? 1 : 0); }
    }
}
