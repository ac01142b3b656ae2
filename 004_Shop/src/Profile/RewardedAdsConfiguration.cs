using System;

namespace Profile
{
    /// <summary>
    /// What a rewarded video of the profile is watched for.
    /// </summary>
    public enum RewardedInstanceType
    {
        ItemUnlock
    }

    /// <summary>
    /// The profile's rewarded videos: DefineInstanceType shows the next video through the game's
    /// AdvertisingManager; the callback gets true only when the video rewarded.
    /// </summary>
    public class RewardedAdsConfiguration
    {
        private const string PLACEMENT_SHOP_ADS = "PLACEMENT_SHOP_ADS";

        public void DefineInstanceType(RewardedInstanceType instanceType, Action<bool> callback)
        {
            AdvertisingManager.Instance.ShowRewardedVideo(PLACEMENT_SHOP_ADS, this, callback);
        }

        /// <summary>
        /// The result of a video watched for a skin.
        /// </summary>
        public void OnSkinReward(bool result)
        {
        }
    }
}
