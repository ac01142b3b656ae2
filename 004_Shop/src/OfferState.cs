/// <summary>
/// How an offer was taken.
/// </summary>
public enum OfferState
{
    QuickBuy,
    QuickBuyFromWait,
    QuickBuyFromHuman
}
