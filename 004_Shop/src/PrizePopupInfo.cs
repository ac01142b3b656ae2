/// <summary>
/// Carries one flag: whether the prize popup's prize comes by ads.
/// </summary>
public class PrizePopupInfo
{
    public bool isPrizeByAds;
}
