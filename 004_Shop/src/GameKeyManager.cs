/*
 * Keeps the key count in PlayerPrefs, reading 0 when nothing has been stored yet.
 */
using UnityEngine;

public static class GameKeyManager
{
    private const string CURRENT_KEYS_COUNT = "current_keys_count";

    public static int CurrentKeysCount
    {
        get => PlayerPrefs.GetInt(CURRENT_KEYS_COUNT, 0);
        set => PlayerPrefs.SetInt(CURRENT_KEYS_COUNT, value);
    }
}
