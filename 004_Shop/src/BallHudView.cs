using System;

/// <summary>
/// The ball icon of the HUD redraws itself when this is raised.
/// </summary>
public static class BallHudView
{
    public static Action ChangeBallSprite;
}
