using System;
using UnityEngine;

/// <summary>
/// Level progress shared by missions, popups and notifications: the level LevelManager saves under
/// "LastCompletedChallenge".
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

    public static int GetCurrentLevel(LevelType levelType)
    {
        return MaxLevel;
    }

    public static int GetCurrentChapter(LevelType levelType)
    {
        return (MaxLevel - 1) / LEVELS_IN_CHAPTER + 1;
    }
}
