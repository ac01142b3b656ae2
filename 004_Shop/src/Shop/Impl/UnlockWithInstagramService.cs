using System;
using Shop.CoolShop;
using UnityEngine;

namespace Shop.Impl
{
	/// <summary>
	/// Item and callback sit in single fields, so only one unlock can be pending at once.
	/// </summary>
	public class UnlockWithInstagramService : CoolUnlockService
	{
		private IGood itemToUnlock;
		private Action<bool> unlockCallback;

		private void StatisticsManagerOnApplicationPaused(bool isPaused)
		{
		}

		public override bool Unlock(IGood item, bool isForce, Action<bool> callback)
		{
			return default;
		}
	}
}
