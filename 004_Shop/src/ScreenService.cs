using System;
using Services.Economic;
using Services.Tips;
using UnityEngine;

/// <summary>
/// Screen-level effects: tips and flying rewards.
/// </summary>
public static class ScreenService
{
    /// <summary>
    /// Shows the tip (logged) and remembers it was shown.
    /// </summary>
    public static void ShowTip(string label, string text, TipsSKU tip)
    {
        Debug.Log("Tip " + tip + ": " + label + " - " + text);
        TipsService.MarkShown(tip);
    }

    /// <summary>
    /// Flies the reward's coins from its source position into the balance, then calls onComplete.
    /// </summary>
    public static void FlyUiElement(UiFlyParameters parameters, Action onComplete)
    {
        var uiManager = UiManager.Instance;
        uiManager.StartCoroutine(uiManager.StartCoinAnimation(
            new CoinAnimationInfo(parameters.SourcePosition, GameSoundType.CoinCollect),
            parameters.Amount, onComplete, null));
    }
}
