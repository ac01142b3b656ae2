using System;

/// <summary>
/// Raised when an egg is abducted; nothing abducts eggs in this game.
/// </summary>
public static class TweenPath
{
    public static event Action OnEggAbductionStart;
}
