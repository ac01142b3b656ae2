using System;

/// <summary>
/// The game's tuning values; BonusCoinWin is the coins one bonus coin is worth.
/// </summary>
public class SettingsGetter
{
    public static SettingsGetter Instance { get; } = new SettingsGetter();

    public GameSettings Settings { get; } = new GameSettings();

    [Serializable]
    public class GameSettings
    {
        public int BonusCoinWin = 1;
    }
}
