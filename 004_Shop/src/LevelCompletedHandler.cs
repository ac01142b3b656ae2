/// <summary>
/// Stages passed and coins left unused in the current level.
/// </summary>
public static class LevelCompletedHandler
{
    public static int PassedWorldPartsCount { get; private set; }
    public static int NotUsedCoinsCount { get; private set; }

    public static void OnWorldPartPassed(Stage stage) => PassedWorldPartsCount++;

    public static void DecreaseNotUsedCoins(int coinsCount) => NotUsedCoinsCount -= coinsCount;
}
