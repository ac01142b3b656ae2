/*
 * Writes generator messages to the Unity log and keeps, in one shared LogData, the latest value
 * logged under each LogKey so a later Get returns it.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Coloured log lines of the generator.
/// </summary>
public static class LogUtils
{
    public static readonly Color SimpleLogColor = Color.white;
    public static readonly Color SpecialLevelColor = Color.yellow;

    public static void LogCustoms(string message, Color? color = null)
    {
        Debug.Log(message);
    }
}

public enum LogKey
{
    LastCompletedLevelNumber,
    LastCompletedLevelType
}

/// <summary>
/// The last value logged under each key.
/// </summary>
public class LogData
{
    public static LogData Instance { get; } = new LogData();

    private readonly Dictionary<LogKey, object> values = new Dictionary<LogKey, object>();

    /// <summary>
    /// Returns null for a key never logged, so callers must cope with a missing value.
    /// </summary>
    public object Get(LogKey key) => values.TryGetValue(key, out object value) ? value : null;

    public void Log(LogKey key, object value)
    {
        // Logging the same key again overwrites its earlier value.
        values[key] = value;
        Debug.Log($"{key}: {value}");
    }
}
