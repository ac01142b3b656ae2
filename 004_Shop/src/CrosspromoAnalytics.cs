/// <summary>
/// Debug switch of the cross-promo analytics: with isDebugStartGame, session starts and ends are
/// also sent as company events.
/// </summary>
public class CrosspromoAnalytics
{
    public static CrosspromoAnalytics Instance { get; } = new CrosspromoAnalytics();

    public bool isDebugStartGame;
}
