/// <summary>
/// Shared timings of UI animations.
/// </summary>
public static class UiAnimationConfig
{
    /// <summary>
    /// Seconds a shop preview takes to grow in.
    /// </summary>
    public static float PreviewAppearenceAnimationTime = 0.3f;
}
