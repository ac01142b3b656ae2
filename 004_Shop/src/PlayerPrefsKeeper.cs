/// <summary>
/// The ball skin worn on the map.
/// </summary>
public static class PlayerPrefsKeeper
{
    public static string ActiveSkinid
    {
        get
        {
            var profile = ProfilesFacade.Instance.Profile;
            return profile != null ? profile.CurrentBallSkinId : string.Empty;
        }
    }
}
