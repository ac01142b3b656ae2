using System;
using UnityEngine;

namespace Gameplay.Saving
{
    /// <summary>
    /// The saved state of a level left unfinished.
    /// </summary>
    [Serializable]
    public class LevelSaveData
    {
        public int levelNumber;
    }

    /// <summary>
    /// Keeps one unfinished level's state in PlayerPrefs.
    /// </summary>
    public static class LevelSaver
    {
        private const string LEVEL_SAVE_DATA_KEY = "level_save_data";

        /// <summary>
        /// The state saved for levelNumber, or null when none is.
        /// </summary>
        public static LevelSaveData LoadData(int levelNumber)
        {
            var json = PlayerPrefs.GetString(LEVEL_SAVE_DATA_KEY, "");
            if (string.IsNullOrEmpty(json))
                return null;

            var data = JsonUtility.FromJson<LevelSaveData>(json);
            return data != null && data.levelNumber == levelNumber ? data : null;
        }

        public static void ClearData()
        {
            PlayerPrefs.DeleteKey(LEVEL_SAVE_DATA_KEY);
        }
    }
}
