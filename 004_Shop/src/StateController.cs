using System;
using UnityEngine;

/// <summary>
/// Level progress shared by missions, popups and notifications: the level LevelManager saves under
/// "LastCompletedChallenge"; and the missions' roadmap, whose level is the gift its missions count
/// toward, so it moves on only when a gift's worth of missions has been claimed.
/// </summary>
public class StateController
{
    private const int LEVELS_IN_CHAPTER = 10;

    public static StateController Instance { get; } = new StateController();

    /// <summary>
    /// Raised with the level type when a level is completed (LevelManager.OnLevelCompleted).
    /// </summary>
    public static event Action<LevelType> OnComplete
    {
        add { LevelManager.OnLevelCompleted += value; }
        remove { LevelManager.OnLevelCompleted -= value; }
    }

    /// <summary>
    /// The level reached, counted from 1.
    /// </summary>
    public static int MaxLevel => PlayerPrefs.GetInt("LastCompletedChallenge", 1);

    public static int AllPassedLevels => MaxLevel - 1;

    /// <summary>
    /// The roadmap level, counted from 1: one more than the gifts the claimed missions have earned.
    /// </summary>
    public static int GetCurrentLevel(LevelType levelType)
    {
        return (Common.MissionManager.Instance == null ? 0 : Common.MissionManager.Instance.CompletedMissionsForGift) + 1;
    }

    public static int GetCurrentChapter(LevelType levelType)
    {
        return (GetCurrentLevel(levelType) - 1) / LEVELS_IN_CHAPTER + 1;
    }
}
