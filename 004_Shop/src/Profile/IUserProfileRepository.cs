/*
 * Loads and saves profile parts; LoadUserProfile returns nothing, so profiles come through
 * onProfileUpdated.
 */
using System;


namespace Profile
{
public interface IUserProfileRepository
{
    event Action<IUserProfile> onProfileUpdated;
    void LoadUserProfile();
    void SaveInventory(IUserInventory inventory);
    void SaveData(IUserData data);
}
}
