using System;
using Shop.CoolShop;
using UnityEngine;

namespace Shop.Impl
{
	/// <summary>
	/// Another CoolUnlockService subclass; callers use the base Unlock signature.
	/// </summary>
	public class UnlockWithSpecialMissionsService : CoolUnlockService
	{
		public override bool Unlock(IGood item, bool isForce, Action<bool> callback)
		{
			return default;
		}
	}
}
