using System;
using UnityEngine;

namespace Shop.Impl
{
	/// <summary>
	/// Has the same CoolUnlockService contract as the other unlock services and overrides Unlock.
	/// </summary>
	public class UnlockWithDailyMissionsService : CoolUnlockService
	{
		public override bool Unlock(IGood item, bool isForce, Action<bool> callback)
		{
			return default;
		}
	}
}
