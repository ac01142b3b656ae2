/// <summary>
/// Whether the default game screen is open; popups that continue the game flow check it.
/// </summary>
public static class UiGameDefaultScreen
{
    public static bool isOpened;
}
