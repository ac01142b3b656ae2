using System;
using Profile;
using Shop.CoolShop;
using UnityEngine;

namespace Shop.Impl
{
	/// <summary>
	/// Overrides Unlock from CoolUnlockService, as the other per-currency services do.
	/// </summary>
	public class UnlockWithKeysService : CoolUnlockService
	{
		public UnlockWithKeysService(IUserProfileModel userProfileModel) : base(userProfileModel)
		{
		}

		/// <summary>
		/// Takes goods priced in keys: spends the keys and unlocks when there are enough; else
		/// reports false and nothing changes.
		/// </summary>
		public override bool Unlock(IGood item, bool isForce, Action<bool> callback)
		{
			if (isForce || !(item.Value is KeyCurrency))
			{
				return false;
			}

			bool isUnlocked = UserProfileModel.HasItem(item) || UserProfileModel.UpdateWallet<KeyCurrency>(-item.Value.Amount);
			if (isUnlocked)
			{
				UnlockInternal(item);
				CoolShopGoods.RaiseKeysAmountUpdated();
			}
			callback?.Invoke(isUnlocked);
			return true;
		}
	}
}
