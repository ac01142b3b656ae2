using System;
using Profile;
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

		public UnlockWithInstagramService(IUserProfileModel userProfileModel) : base(userProfileModel)
		{
		}

		/// <summary>
		/// Back in the game after the page was opened: the pending good is unlocked.
		/// </summary>
		private void StatisticsManagerOnApplicationPaused(bool isPaused)
		{
			if (isPaused || itemToUnlock == null)
			{
				return;
			}

			StatisticsManager.OnApplicationPaused -= StatisticsManagerOnApplicationPaused;
			IGood item = itemToUnlock;
			Action<bool> callback = unlockCallback;
			itemToUnlock = null;
			unlockCallback = null;
			UnlockInternal(item);
			callback?.Invoke(true);
		}

		/// <summary>
		/// Takes goods priced in an Instagram follow: opens the game's Instagram page and waits for
		/// the player to come back.
		/// </summary>
		public override bool Unlock(IGood item, bool isForce, Action<bool> callback)
		{
			if (isForce || !(item.Value is InstagramUnlockCurrency))
			{
				return false;
			}

			if (itemToUnlock == null)
			{
				StatisticsManager.OnApplicationPaused += StatisticsManagerOnApplicationPaused;
			}
			itemToUnlock = item;
			unlockCallback = callback;
			Application.OpenURL(InstagramUnlockSettings.Link);
			return true;
		}
	}
}
