/// <summary>
/// Enum of popup kinds; GameKey is zero, so it is the default.
/// </summary>
public enum PopupType
{
    GameKey,
    Prize,
    BuyHuman,
    GDPR,
    RateUs,
    ChallengeWelcome,
    Offer,
    Wait,
    Daily,
    Mission,
    NoAds
}
