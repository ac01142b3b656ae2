/*
 * Unlocks a good through a rewarded video, but only when the caller forces it; otherwise it
 * declines so the next service in the chain can try.
 */
using System;
using Profile;
using UnityEngine;

namespace Shop.Impl
{
    public class UnlockWithAdsService : CoolUnlockService
    {
        private const string PLACEMENT_SHOP_ADS = "PLACEMENT_SHOP_ADS";

        public UnlockWithAdsService(IUserProfileModel userProfileModel) : base(userProfileModel)
        {
        }

        public override bool Unlock(IGood item, bool isForce, Action<bool> callback)
        {
            if (!isForce)
            {
                return false;
            }

            // True means this service took the request. The good is unlocked only if the video
            // succeeds, and the callback hears the result either way.
            AdvertisingManager.Instance.ShowRewardedVideo(PLACEMENT_SHOP_ADS, this,
                success =>
                {
                    if (success)
                    {
                        UnlockInternal(item);
                    }

                    if (callback != null)
                    {
                        callback(success);
                    }
                });
            return true;
        }  
    }
}
