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

		/// <summary>
		/// What the view plays: the cached local file when one is given, else the remote video.
		/// </summary>
		public string VideoUrl;

		public int Repeat;

		/// <param name="bannerUrl">local file of the cached video, or null</param>
		/// <param name="clickUrl">the store page a click opens; null picks the platform's store</param>
		public CrossPromoBanner(string campaignId, string ad, string bannerUrl, string header, string footer,
			string playButton, string videoUrl, string clickUrl, int repeat, string appleAppId, string playStoreUrl,
			string appStoreUrl)
		{
			PackageName = null;
			CampaignId = campaignId;
			Ad = ad;
			Header = header;
			Footer = footer;
			PlayButton = playButton;
			StoreUrl = clickUrl ?? (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer ? appStoreUrl : playStoreUrl);
			BannerUrl = bannerUrl;
			VideoUrl = string.IsNullOrEmpty(bannerUrl) ? videoUrl : bannerUrl;
			Repeat = repeat;
		}
	}
}
