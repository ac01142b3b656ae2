using UnityEngine;

/// <summary>
/// Rounding helpers.
/// </summary>
public static class FloatExtensions
{
    /// <summary>
    /// Rounds to the nearest whole number, at most max: 0.4 gives 0, 0.6 and 1.7 give 1 with max 1.
    /// </summary>
    public static int RoundWithMax(this float value, int max)
    {
        return Mathf.Min(Mathf.RoundToInt(value), max);
    }
}
