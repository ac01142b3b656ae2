using UnityEngine;

/// <summary>
/// The player's profile as the level sees it: the game's profile model (held by
/// StatisticsManager, which must be made before the level) and the player's tutorial and offer
/// flags.
/// </summary>
public class ProfilesFacade
{
    public static ProfilesFacade Instance { get; } = new ProfilesFacade();

    private Profile.IUserProfileModel ownProfile;

    /// <summary>
    /// StatisticsManager's model; without a StatisticsManager in the scene, one of its own.
    /// </summary>
    public Profile.IUserProfileModel Profile
    {
        get
        {
            if (StatisticsManager.Instance != null && StatisticsManager.Instance.UserProfileModel != null)
                return StatisticsManager.Instance.UserProfileModel;
            return ownProfile ?? (ownProfile = new Profile.UserProfileModel());
        }
    }

    public ProfileUser CurrentUser { get; } = new ProfileUser();
}

/// <summary>
/// Flags of the current player, kept in PlayerPrefs.
/// </summary>
public class ProfileUser
{
    private const string SHOT_COMPLETED_TUTORIAL_SEEN_KEY = "shot_completed_tutorial_seen";
    private const string REMIND_LOSE_SEEN_KEY = "remind_lose_seen";

    public bool IsShotCompletedTutorialSeen
    {
        get => PlayerPrefs.GetInt(SHOT_COMPLETED_TUTORIAL_SEEN_KEY, 0) == 1;
        set => PlayerPrefs.SetInt(SHOT_COMPLETED_TUTORIAL_SEEN_KEY, value ? 1 : 0);
    }

    /// <summary>
    /// Set while the pay-to-retry offer of a lost stage is open.
    /// </summary>
    public bool IsSdogRemindLoseSeen
    {
        get => PlayerPrefs.GetInt(REMIND_LOSE_SEEN_KEY, 0) == 1;
        set => PlayerPrefs.SetInt(REMIND_LOSE_SEEN_KEY, value ? 1 : 0);
    }
}
