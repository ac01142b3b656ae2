using UnityEngine;

/// <summary>
/// Visual effect quality switch of the settings.
/// </summary>
public static class PlayerSettings
{
    public static bool VisualFXIsEnabled
    {
        get => PlayerPrefs.GetInt("visual_fx_enabled", 1) == 1;
        set => PlayerPrefs.SetInt("visual_fx_enabled", value ? 1 : 0);
    }
}
