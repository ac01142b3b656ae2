using System;
using UnityEngine;

namespace Shop.Impl
{
	/// <summary>
	/// Overrides Unlock from CoolUnlockService, as the other per-currency services do.
	/// </summary>
	public class UnlockWithKeysService : CoolUnlockService
	{
		public override bool Unlock(IGood item, bool isForce, Action<bool> callback)
		{
			return default;
		}
	}
}
