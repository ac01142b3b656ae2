/// <summary>
/// Hides the ad banner while a popup is open and shows it again afterwards.
/// </summary>
public class HUDController
{
    public static HUDController Instance { get; } = new HUDController();

    public void HideBanners()
    {
        IronSource.Agent.hideBanner();
    }

    public void ShowBanners()
    {
        IronSource.Agent.displayBanner();
    }
}
