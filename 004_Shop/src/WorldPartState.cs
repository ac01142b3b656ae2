/// <summary>
/// A stage's lifecycle: New until the ball is set on it, HalfToComplete while it is played, Passed
/// when the ball has left it, Complete once it is finished.
/// </summary>
public enum WorldPartState
{
    New,
    HalfToComplete,
    Passed,
    Complete
}
