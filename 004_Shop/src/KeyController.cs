/*
 * Counts finished games in PlayerPrefs, so the count carries across sessions. When the count
 * reaches the threshold it resets and subscribes once to Level.OnNextStageReady, whose handler
 * creates the key.
 */
using UnityEngine;

/// <summary>
/// Puts a game key on a stage once enough games were played since the last key.
/// </summary>
public class KeyController
{
    private const string GAMES_WITHOUT_KEY = "games_without_key";

    public static KeyController Instance { get; } = new KeyController();

    /// <summary>
    /// Set while subscribed, so reaching the threshold again before a stage arrives adds no second
    /// handler.
    /// </summary>
    private bool isKeyPending;

    public void CheckToCreateKey(int minGamesCountForKey)
    {
        // With minGamesCountForKey 3, the stored count goes 1, then 2, and the third call resets
        // it to 0 and arms the key.
        int gamesCount = PlayerPrefs.GetInt(GAMES_WITHOUT_KEY, 0) + 1;
        if (gamesCount < minGamesCountForKey)
        {
            PlayerPrefs.SetInt(GAMES_WITHOUT_KEY, gamesCount);
            return;
        }

        PlayerPrefs.SetInt(GAMES_WITHOUT_KEY, 0);
        if (isKeyPending)
            return;

        isKeyPending = true;
        Level.OnNextStageReady += Level_OnNextStageReady;
    }

    private void Level_OnNextStageReady(Stage stage)
    {
        // The handler stays subscribed when any of these is missing, so the key goes to a later
        // stage.
        if (stage == null || LevelManager.Instance == null || LevelManager.Instance.GameKeyPrefab == null)
            return;

        Level.OnNextStageReady -= Level_OnNextStageReady;
        isKeyPending = false;
        stage.CreateGameKey();
    }
}
