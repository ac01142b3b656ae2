using Integration.RemoteConfig.OptionsMonitor;

namespace Integration.RemoteConfig
{
	/// <summary>
	/// Property names double as remote keys unless a RemoteConfigAttribute names another. Only
	/// string, int, double, bool and float properties can be filled, and any other type throws.
	/// </summary>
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
	}
}
