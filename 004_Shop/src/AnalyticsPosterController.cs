/// <summary>
/// Whether the poster (banner) analytics are tracked.
/// </summary>
public class AnalyticsPosterController
{
    public static AnalyticsPosterController Instance { get; } = new AnalyticsPosterController();

    public bool isTrack;
}
