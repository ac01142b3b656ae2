using System.Collections.Generic;
using UnityEngine;

public enum GameState
{
    Play,
    Paused
}

/// <summary>
/// The screen stack: screens are created from allScreensPrefabs on first use under screenTransform
/// and kept in screens; the screens left behind are remembered so BackScreen can return to them.
/// </summary>
public partial class UiManager : MonoBehaviour
{
    private readonly List<BaseScreen> screens = new List<BaseScreen>();
    private readonly Stack<ScreenType> previousScreens = new Stack<ScreenType>();
    private readonly List<CoinAnimation> flyingCoins = new List<CoinAnimation>();

    private int startGameCounter;
    private int shotCounter;

    private BaseScreen GetOrCreateScreen(ScreenType type)
    {
        var screen = screens.Find(x => x != null && x.Type == type);
        if (screen != null)
        {
            return screen;
        }

        var prefab = allScreensPrefabs.Find(x => x != null && x.Type == type);
        if (prefab == null)
        {
            Debug.LogWarning("No screen prefab for " + type);
            return null;
        }

        screen = Instantiate(prefab, screenTransform);
        screens.Add(screen);
        return screen;
    }

    /// <summary>
    /// Shows the screen of that type without hiding the current one, and makes it current.
    /// </summary>
    private void ShowScreen(ScreenType type, object screenInfo)
    {
        var screen = GetOrCreateScreen(type);
        if (screen == null)
        {
            return;
        }

        current = type;
        currentScreen = screen;
        screen.Show(screenInfo);

        // The promos stay off the game screen; the restart screen has its own.
        if (type == ScreenType.Game)
        {
            HideMainScreenCrossPromo();
            HideRestartScreenCrossPromo();
        }
        else if (type == ScreenType.Restart)
        {
            CrossPromoManager.Instance.ShowRestartScreenCrossPromoInfo();
        }
        else if (type == ScreenType.Menu && mainScreenCrossPromoWaiting)
        {
            ShowMainScreenCrossPromo();
        }

        if (needShowCoinsScreenTypes != null && needShowCoinsScreenTypes.Contains(type))
        {
            NeedShowCoinBar();
        }
        else
        {
            NeedHideCoinBar();
        }
    }

    /// <summary>
    /// Hides every other shown screen (the popup overlay too), remembers the current one and shows
    /// the screen of that type.
    /// </summary>
    private void ShowCurrentScreen(ScreenType type, object screenInfo = null)
    {
        if (current != ScreenType.None && current != type)
        {
            previousScreens.Push(current);
        }

        HideOtherScreens(type);
        ShowScreen(type, screenInfo);
    }

    /// <summary>
    /// Shows the screen of that type in place of the current one, then calls onShown.
    /// </summary>
    public void ShowScreen(ScreenType type, System.Action onShown)
    {
        HideCurrentAndShow(type);
        onShown?.Invoke();
    }

    /// <summary>
    /// Shows an overlay screen (the popup background) over the current screen, which stays current.
    /// </summary>
    private void EnableScreen(ScreenType type)
    {
        GetOrCreateScreen(type)?.Show();
    }

    private void RemoveScreen(ScreenType type)
    {
        var screen = screens.Find(x => x != null && x.Type == type);
        if (screen == null)
        {
            return;
        }

        screens.Remove(screen);
        if (currentScreen == screen)
        {
            currentScreen = null;
            current = ScreenType.None;
        }

        Destroy(screen.gameObject);
    }

    /// <summary>
    /// Returns to the screen shown before the current one, the menu when there is none.
    /// </summary>
    private void BackScreen()
    {
        var previous = previousScreens.Count > 0 ? previousScreens.Pop() : ScreenType.Menu;
        HideOtherScreens(previous);
        ShowScreen(previous, null);
    }

    /// <summary>
    /// Hides the current screen; the screen under it, if any, is shown again.
    /// </summary>
    private void HideCurrentScreen()
    {
        currentScreen?.Hide();
        currentScreen = null;
        current = ScreenType.None;

        if (previousScreens.Count > 0)
        {
            BackScreen();
        }
    }

    private void HideOtherScreens(ScreenType type)
    {
        foreach (var screen in screens.ToArray())
        {
            if (screen != null && screen.Type != type && screen.gameObject.activeSelf)
            {
                screen.Hide();
            }
        }
    }

    private void SetGameState(GameState gameState)
    {
        Time.timeScale = gameState == GameState.Paused ? 0f : 1f;
    }

    /// <summary>
    /// The restart screen was under the closed popups: drop the overlay and restart as its button
    /// does.
    /// </summary>
    private void RestartButtonOnClick()
    {
        HideOtherScreens(current);
        RestartScreenOnRestartNew();
    }

    private void ReloadKeyBar()
    {
        if (keyBar != null)
        {
            Destroy(keyBar.gameObject);
        }

        keyBar = Instantiate(keysBarPrefab, keyBarTransform);
    }

    private void ReloadCoinBar()
    {
        if (coinBar != null)
        {
            Destroy(coinBar.gameObject);
        }

        coinBar = Instantiate(coinBarPrefab, coinBarTransform);
    }

    private void DestroyCoins()
    {
        foreach (var coin in flyingCoins)
        {
            if (coin != null)
            {
                Destroy(coin.gameObject);
            }
        }

        flyingCoins.Clear();
    }
}
