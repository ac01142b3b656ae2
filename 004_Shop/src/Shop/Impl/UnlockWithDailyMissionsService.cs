using System;
using Profile;
using UnityEngine;

namespace Shop.Impl
{
	/// <summary>
	/// Has the same CoolUnlockService contract as the other unlock services and overrides Unlock.
	/// </summary>
	public class UnlockWithDailyMissionsService : CoolUnlockService
	{
		public UnlockWithDailyMissionsService(IUserProfileModel userProfileModel) : base(userProfileModel)
		{
		}

		/// <summary>
		/// Takes goods priced in days played: unlocks once the player has played that many days.
		/// </summary>
		public override bool Unlock(IGood item, bool isForce, Action<bool> callback)
		{
			if (isForce || !(item.Value is DailyUnlockCurrency))
			{
				return false;
			}

			bool isUnlocked = StatisticsManager.Instance.DaysInGame >= item.Value.Amount;
			if (isUnlocked)
			{
				UnlockInternal(item);
			}
			callback?.Invoke(isUnlocked);
			return true;
		}
	}
}
