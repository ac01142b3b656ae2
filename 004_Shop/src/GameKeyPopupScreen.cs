using System;

/// <summary>
/// The chest screen of the keys: OnAllKeySpend is raised when a chest's keys have been spent.
/// </summary>
public class GameKeyPopupScreen
{
    public static event Action OnAllKeySpend;
}
