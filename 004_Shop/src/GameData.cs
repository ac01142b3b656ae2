/// <summary>
/// Per-session game data: the coins earned on the current level and the current game mode.
/// </summary>
public static class GameData
{
    public static int CoinsOnLevel;

    public static GameMode CurrentGameMode = new UsualMode();

    /// <summary>
    /// The player's offer, shop and reward data (the offer popup reads it).
    /// </summary>
    public static PlayerGameData Instance { get; } = new PlayerGameData();
}

public abstract class GameMode
{
}

public class UsualMode : GameMode
{
}

public class SnowyMode : GameMode
{
}

public class WindyMode : GameMode
{
}
