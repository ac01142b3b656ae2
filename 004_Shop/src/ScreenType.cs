/// <summary>
/// Enum of screen kinds; None is zero, so it is the default.
/// </summary>
public enum ScreenType
{
    None,
    Menu,
    Game,
    End,
    Dead,
    Debug,
    Restart,
    Shop,
    BonusEnd,
    ChallengeEnd,
    Popup,
    Reward,
    OfferScreen
}
