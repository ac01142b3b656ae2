/// <summary>
/// Stages passed and coins left unused in the current level (nothing reads them).
/// </summary>
public static class LevelCompletedHandler
{
    public static void OnWorldPartPassed(Stage stage) { }

    public static void DecreaseNotUsedCoins(int coinsCount) { }
}
