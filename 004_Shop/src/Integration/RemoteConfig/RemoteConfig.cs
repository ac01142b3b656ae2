/*
 * Declares the game's remote options as settable properties and holds one lazily created monitor
 * for them. The first read of Monitor or GetCurrent builds a FirebaseRemoteOptionsMonitor, hooks
 * its update event and initializes it. The static flag and event turn the first update into a
 * one-time signal.
 */
using System;
using Integration.RemoteConfig.OptionsMonitor;

namespace Integration.RemoteConfig
{
	[RemoteOptions(typeof(RemoteConfig))]
	public class RemoteConfig
	{
		public float MinTimeInterstitialForStart { get; set; }

		public float MinTimeBetweenAds { get; set; }

		public int MinGameBetweenAds { get; set; }

		public int MinLevelForBanner { get; set; }

		public int MinLevelsForInterstitial { get; set; }

		public int LevelsBetweenPrize { get; set; }

		public int IsMapOnStart { get; set; }

		public int IsEmoji { get; set; }

		public int MinStageForRevive { get; set; }

		public string TestGroup { get; set; }

		public int MinLevelsForInstagramPromote { get; set; }
		
		public int NotificationDelay { get; set; }
		
		public int GroupNumberForPush { get; set; }
		
		public int MinLevelForRateUs { get; set; }

		public string CrossPromoFeature { get; set; }

		public int LevelForDailyReward { get; set; }

		public bool SpecialOffersEnabled { get; set; }

		public bool SpecialOffersIsIapDisabled { get; set; }

		public int SpecialOffersLevelForOffer { get; set; }

		/// <summary>
		/// Shared by all callers; it is created on first access with no locking.
		/// </summary>
		private static FirebaseRemoteOptionsMonitor<RemoteConfig> monitor;

		/// <summary>
		/// Raised once, when the first remote values have been read.
		/// </summary>
		public static event Action OnInitialized;

		public static bool IsInitialized { get; private set; }

		/// <summary>
		/// The game's options monitor, started on first use.
		/// </summary>
		public static IOptionsMonitor<RemoteConfig> Monitor
		{
			get
			{
				if (monitor == null)
				{
					monitor = new FirebaseRemoteOptionsMonitor<RemoteConfig>();
					monitor.OnUpdated += (sender, args) =>
					{
						// Later updates still replace the values but skip this block. The flag is
						// set before the event, so handlers already see it as true.
						if (!IsInitialized)
						{
							IsInitialized = true;
							OnInitialized?.Invoke();
						}
					};
					// The handler is attached before Initialize, so no update can arrive
					// unobserved.
					monitor.Initialize();
				}

				return monitor;
			}
		}

		/// <summary>
		/// The current options: the code's defaults until the remote values are read.
		/// </summary>
		public static RemoteConfig GetCurrent()
		{
			return Monitor.CurrentValue;
		}
	}
}
