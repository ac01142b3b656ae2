using System;
using UnityEngine;

namespace Shop.Impl
{
	/// <summary>
	/// A subclass of CoolUnlockService, one of several named after Currency values.
	/// </summary>
	public class UnlockWithCoinsService : CoolUnlockService
	{
		public override bool Unlock(IGood item, bool isForce, Action<bool> callback)
		{
			return default;
		}
	}
}
