using UnityEngine;

namespace Prinomex
{
    public enum DifficultyLevel
    {
        Easy,
        Medium
    }

    /// <summary>
    /// Reports a passed level of the given difficulty to the analytics log.
    /// </summary>
    public static class PrinomexUnityPlaceKit
    {
        public static void successReport(DifficultyLevel difficultyLevel)
        {
            Debug.Log("Level success report: " + difficultyLevel);
        }
    }
}
