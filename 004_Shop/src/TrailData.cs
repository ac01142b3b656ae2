using UnityEngine;

/// <summary>
/// Coins collected toward the ball trails, kept in PlayerPrefs under "trail_coins".
/// </summary>
public static class TrailData
{
    public static int CollectedCoins => PlayerPrefs.GetInt("trail_coins", 0);

    public static void Coins(int count)
    {
        PlayerPrefs.SetInt("trail_coins", CollectedCoins + count);
    }
}
