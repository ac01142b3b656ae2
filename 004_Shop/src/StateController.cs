using System;
using UnityEngine;

/// <summary>
/// Level progress shared by missions, popups and notifications: the highest level reached, kept
/// in PlayerPrefs under "state_max_level", grows by one with each completed level.
/// </summary>
public class StateController
{
    private const string MAX_LEVEL = "state_max_level";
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

    static StateController()
    {
        LevelManager.OnLevelCompleted += levelType => MaxLevel = MaxLevel + 1;
    }

    /// <summary>
    /// The highest level reached, counted from 1.
    /// </summary>
    public static int MaxLevel
    {
        get { return PlayerPrefs.GetInt(MAX_LEVEL, 1); }
        private set { PlayerPrefs.SetInt(MAX_LEVEL, value); }
    }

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
