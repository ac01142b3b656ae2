using System;
using Profile;
using UnityEngine;

namespace Shop.Impl
{
	/// <summary>
	/// A subclass of CoolUnlockService, one of several named after Currency values.
	/// </summary>
	public class UnlockWithCoinsService : CoolUnlockService
	{
		public UnlockWithCoinsService(IUserProfileModel userProfileModel) : base(userProfileModel)
		{
		}

		/// <summary>
		/// Takes goods priced in coins: pays the price and unlocks when the balance covers it; else
		/// reports false and nothing changes. A good already owned is not paid twice.
		/// </summary>
		public override bool Unlock(IGood item, bool isForce, Action<bool> callback)
		{
			if (isForce || !(item.Value is SoftCurrency))
			{
				return false;
			}

			bool isUnlocked = UserProfileModel.HasItem(item) || UserProfileModel.UpdateWallet<SoftCurrency>(-item.Value.Amount);
			if (isUnlocked)
			{
				UnlockInternal(item);
			}
			callback?.Invoke(isUnlocked);
			return true;
		}
	}
}
