/*
 * Mutable record of one promo entry; the cache primer sorts entries by MinLevelNumber and caches
 * each BannerUrl.
 */
namespace Dratenex.CrossPromo.Data
{
	public struct CrossPromoData
	{
		public string PackageName;

		public float Weight;

		public string Header;

		public string Footer;

		public string PlayButton;

		public string StoreUrl;

		public string BannerUrl;

		public string CampaignId;

		public string Ad;

		public int MinLevelNumber;

		public int ImpressionLimit;

		public int ClickLimit;

		public int Repeat;

		public string ClickUrl;

		public string AppleAppId;

		public string PlayStoreUrl;

		public string AppStoreUrl;
	}
}
