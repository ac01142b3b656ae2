using System;
using Common;
using Profile;
using Shop.CoolShop;
using UnityEngine;

namespace Shop.Impl
{
	/// <summary>
	/// Another CoolUnlockService subclass; callers use the base Unlock signature.
	/// </summary>
	public class UnlockWithSpecialMissionsService : CoolUnlockService
	{
		public UnlockWithSpecialMissionsService(IUserProfileModel userProfileModel) : base(userProfileModel)
		{
		}

		/// <summary>
		/// Takes goods priced in special missions: unlocks once that many missions are completed.
		/// </summary>
		public override bool Unlock(IGood item, bool isForce, Action<bool> callback)
		{
			if (isForce || !(item.Value is SpecialMissionsUnlockCurrency))
			{
				return false;
			}

			bool isUnlocked = MissionManager.Instance != null && MissionManager.Instance.CompletedMissionsForGift >= item.Value.Amount;
			if (isUnlocked)
			{
				UnlockInternal(item);
			}
			callback?.Invoke(isUnlocked);
			return true;
		}
	}
}
