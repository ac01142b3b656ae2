/*
 * Per-banner tracker: an impression is reported through the AppsFlyer wrapper with the banner's
 * campaign and ad, while a click only opens the banner's store URL.
 */
using System;
using Core.Utils.Debug;
using Dratenex.CrossPromo.Data;
using Prinomex.Strategies.AppsFlyer.Service;
using UnityEngine;

namespace Dratenex.CrossPromo.Analytics
{
	public class AppsFlyerCrossPromoAnalytics : ICrossPromoAnalytics
	{
		public void TrackImpression(CrossPromoBanner banner)
		{
			AppsFlyerWrapper.PollingAttributionConversionSuccessEvent(CrossPromoConstants.CrossPromoImpression,
				banner.CampaignId,
				banner.Ad,
				banner.Ad);
		}

		public void TrackClick(CrossPromoBanner banner)
		{
			if (!string.IsNullOrEmpty(banner.StoreUrl))
			{
				try
				{
					Application.OpenURL(banner.StoreUrl);
				}
				catch (UriFormatException ufe)
				{
					Log.Error($"Unable to open url due to: {ufe.Message}");
				}
			}
		}
	}
}
