using DG.Tweening;

/// <summary>
/// The queue of popups waiting to be shown before play goes on; the kick waits for it.
/// </summary>
public class ConstractorOfPopUps
{
    public static ConstractorOfPopUps Instance { get; } = new ConstractorOfPopUps();

    public string CurrentScreenName => UiManager.Instance != null ? UiManager.Instance.name : string.Empty;

    /// <summary>
    /// No popup is queued for screenName, so onEmpty runs at once.
    /// </summary>
    public void CheckQueue(string screenName, TweenCallback onEmpty)
    {
        onEmpty?.Invoke();
    }
}
