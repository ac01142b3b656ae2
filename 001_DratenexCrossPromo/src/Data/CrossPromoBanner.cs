namespace Dratenex.CrossPromo.Data
{
	/// <summary>
	/// Banner fields reported with impressions and clicks.
	/// </summary>
	public struct CrossPromoBanner
	{
		public string PackageName;

		public string CampaignId;

		public string Ad;

		public string Header;

		public string Footer;

		public string PlayButton;

		public string StoreUrl;

		public string BannerUrl;
	}
}
