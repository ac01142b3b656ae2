using UnityEngine;

/// <summary>
/// The values the ads code reads by key; a key with no value stored gives "", and the ads SDK then
/// uses its default placement.
/// </summary>
public static class cashSec
{
    public static string StringForMath(string key) => PlayerPrefs.GetString(key);
}
