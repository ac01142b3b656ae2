using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Remembers the stage the passengers of a level head for.
/// </summary>
public class PassengerController
{
    public static PassengerController Instance { get; } = new PassengerController();

    public int TargetStageIndex { get; private set; } = -1;

    public void SetPassengersTarget(int stageIndex) => TargetStageIndex = stageIndex;
}

/// <summary>
/// Counts the stages completed behind walls.
/// </summary>
public class WalledPassengersController
{
    public static WalledPassengersController Instance { get; } = new WalledPassengersController();

    public int CompletedStagesCount { get; private set; }

    public void StageCompleted() => CompletedStagesCount++;
}

/// <summary>
/// Stages passed and coins left unused in the current level.
/// </summary>
public static class LevelCompletedHandler
{
    public static int PassedWorldPartsCount { get; private set; }
    public static int NotUsedCoinsCount { get; private set; }

    public static void OnWorldPartPassed(Stage stage) => PassedWorldPartsCount++;

    public static void DecreaseNotUsedCoins(int coinsCount) => NotUsedCoinsCount -= coinsCount;
}

/// <summary>
/// Raised when an egg is abducted; nothing abducts eggs in this game.
/// </summary>
public static class TweenPath
{
    public static event Action OnEggAbductionStart;
}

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

/// <summary>
/// The ball skin worn on the map.
/// </summary>
public static class PlayerPrefsKeeper
{
    public static string ActiveSkinid
    {
        get
        {
            var profile = ProfilesFacade.Instance.Profile;
            return profile != null ? profile.CurrentBallSkinId : string.Empty;
        }
    }
}

/// <summary>
/// Raised by the debug panel when it opens.
/// </summary>
public static class DebugController
{
    public static event Action OnDebug;

    public static void OpenDebug() => OnDebug?.Invoke();
}
