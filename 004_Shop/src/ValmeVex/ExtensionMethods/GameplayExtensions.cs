using System.Collections.Generic;
using UnityEngine;

namespace ValmeVex.ExtensionMethods
{
    public enum ChangeType
    {
        Y
    }

    /// <summary>
    /// Small helpers of the announcers: a random element, one changed vector axis, text lines.
    /// </summary>
    public static class GameplayExtensions
    {
        public static T RandomValue<T>(this List<T> list)
        {
            return list[Random.Range(0, list.Count)];
        }

        public static Vector3 ChangeValue(this Vector3 vector, ChangeType changeType, float value)
        {
            vector.y = value;
            return vector;
        }

        /// <summary>
        /// The list's lines, or, when it is empty, the lines of fallback.
        /// </summary>
        public static string[] SplitToStringArray(this List<string> list, string fallback)
        {
            if (list != null && list.Count > 0)
                return list.ToArray();
            return (fallback ?? string.Empty).Split('\n');
        }
    }
}
