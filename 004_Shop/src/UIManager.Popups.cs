using System;
using DG.Tweening;
using UnityEngine;

public enum ShootCompletedTutorial
{
    FirstShot,
    HowSwipeWorks
}

public enum PopUpTutorialTarget
{
    BezieShootButton,
    TutorialScreen
}

/// <summary>
/// In-level popups of the kick flow: the tutorial hints and the pay-to-retry offer after a lost
/// stage, shown through the game's UiManager.
/// </summary>
public class UIManager
{
    public const string ScreenError = "ScreenError";

    public static UIManager Instance { get; } = new UIManager();

    private Action onPeekShotPaid;

    /// <summary>
    /// Shows the hint text and continues with onClosed once it is read (at once here).
    /// </summary>
    public void ShowPopUpTutorialScreen(ShootCompletedTutorial tutorial, string message, float yOffset, Quaternion rotation, PopUpTutorialTarget target, TweenCallback onClosed)
    {
        Debug.Log($"Tutorial {tutorial}: {message}");
        onClosed?.Invoke();
    }

    /// <summary>
    /// Opens the restart screen as the offer; restarting from it pays (onPaid).
    /// </summary>
    public void ShowPeekShotScreen(string screenName, LevelType levelType, Action onPaid)
    {
        onPeekShotPaid = onPaid;
        RestartScreen.OnRestartNew -= RestartScreen_OnRestartNew;
        RestartScreen.OnRestartNew += RestartScreen_OnRestartNew;
        Debug.Log($"Peek shot offer ({screenName}, {levelType})");
        if (UiManager.Instance != null)
            UiManager.Instance.SHOW_TEST_SCREEN(ScreenType.Restart);
    }

    private void RestartScreen_OnRestartNew()
    {
        RestartScreen.OnRestartNew -= RestartScreen_OnRestartNew;
        var onPaid = onPeekShotPaid;
        onPeekShotPaid = null;
        onPaid?.Invoke();
    }
}
