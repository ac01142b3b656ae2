/// <summary>
/// Idle is zero: the ball rests at its spot until it is kicked.
/// </summary>
public enum BallState
{
    Idle,
    Flying,
    Stopped
}
