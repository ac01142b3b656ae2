/*
 * Reads convert back leniently: unknown ints and unparsable entries never throw, and arrays come
 * back at whatever length was last stored.
 */
using UnityEngine;

/// <summary>
/// PlayerPrefs for bools (stored as 0/1) and arrays (stored joined with '|').
/// </summary>
public static class PlayerPrefsX
{
    public static bool GetBool(string key, bool defaultValue = false)
    {
        // Any stored int other than 1 reads as false; a missing key returns defaultValue through
        // its 1 or 0 default.
        return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) == 1;
    }

    public static void SetBool(string key, bool value)
    {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
    }

    /// <summary>
    /// A missing key gives defaultSize entries of defaultValue.
    /// </summary>
    public static int[] GetIntArray(string key, int defaultValue, int defaultSize)
    {
        if (!PlayerPrefs.HasKey(key))
        {
            var result = new int[defaultSize];
            for (int i = 0; i < defaultSize; i++)
            {
                result[i] = defaultValue;
            }
            return result;
        }

        var parts = PlayerPrefs.GetString(key).Split('|');
        var values = new int[parts.Length];
        for (int i = 0; i < parts.Length; i++)
        {
            // An entry that fails to parse becomes 0, and an empty stored string gives one 0
            // entry, because Split returns one empty part.
            int.TryParse(parts[i], out values[i]);
        }
        return values;
    }

    public static void SetIntArray(string key, int[] values)
    {
        // For example, [1, 2, 3] is stored as "1|2|3".
        PlayerPrefs.SetString(key, string.Join("|", values));
    }

    public static string[] GetStringArray(string key)
    {
        // A stored empty string comes back as one empty entry, not an empty array.
        return PlayerPrefs.HasKey(key) ? PlayerPrefs.GetString(key).Split('|') : new string[0];
    }

    public static void SetStringArray(string key, string[] values)
    {
        // A '|' inside a value comes back as two separate entries on read.
        PlayerPrefs.SetString(key, string.Join("|", values));
    }
}
