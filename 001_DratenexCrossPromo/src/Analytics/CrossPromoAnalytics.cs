/*
 * Sends each cross-promo impression and click to two sinks: first a generic analytics event
 * carrying the banner's fields plus a placement, then the per-banner tracker. Both sinks come from
 * static fields that are copied when an instance is built, so they must be assigned first.
 * Assigning them later does not change instances that already exist.
 */
using Dratenex.CrossPromo.Data;
using Prinomex;
using Prinomex.Base;
using Prinomex.Parameters;
using Prinomex.Parameters.Types;
using System.Collections.Generic;
using Core.Utils;

namespace Dratenex.CrossPromo.Analytics
{
	public class CrossPromoAnalytics
	{
		private IAnalytics _analytics;

		private ICrossPromoAnalytics _crossPromoAnalytics;

		/// <summary>
		/// The sinks every view's analytics sends to; set once by whoever builds the cross-promo.
		/// </summary>
		public static IAnalytics Analytics;

		public static ICrossPromoAnalytics CrossPromoTracker;

		/// <summary>
		/// Analytics for one bound view; the view's placement is passed with each event.
		/// </summary>
		public CrossPromoAnalytics(CrossPromoView view)
		{
			// If nothing was assigned, these copies stay null and the Track methods throw
			// NullReferenceException.
			_analytics = Analytics;
			_crossPromoAnalytics = CrossPromoTracker;
		}

		public void TrackImpression(CrossPromoBanner banner, string placement)
		{
			_analytics.TrackEvent(CrossPromoConstants.CrossPromoImpression, CreateParameters(banner, placement));
			_crossPromoAnalytics.TrackImpression(banner);
		}

		public void TrackBannerClickedEvent(CrossPromoBanner banner, string placement)
		{
			_analytics.TrackEvent(CrossPromoConstants.CrossPromoClick, CreateParameters(banner, placement));
			// With the AppsFlyer tracker, this call opens the banner's store URL.
			_crossPromoAnalytics.TrackClick(banner);
		}

		/// <summary>
		/// Builds the event payload from seven string entries, each keyed by its parameter's Name:
		/// six come from the banner and one holds the placement.
		/// </summary>
		private Dictionary<string, object> CreateParameters(CrossPromoBanner banner, string placement)
		{
			StringParameter packageName = new StringParameter(CrossPromoConstants.PackageName, banner.PackageName);
			StringParameter campaignId = new StringParameter(CrossPromoConstants.CampaignId, banner.CampaignId);
			StringParameter ad = new StringParameter(CrossPromoConstants.Ad, banner.Ad);
			StringParameter header = new StringParameter(CrossPromoConstants.Header, banner.Header);
			StringParameter footer = new StringParameter(CrossPromoConstants.Footer, banner.Footer);
			StringParameter playButton = new StringParameter(CrossPromoConstants.PlayButton, banner.PlayButton);
			StringParameter placementParameter = new StringParameter(CrossPromoConstants.Placement, placement);

			return new Dictionary<string, object>
			{
				{packageName.Name, packageName.Value},
				{campaignId.Name, campaignId.Value},
				{ad.Name, ad.Value},
				{header.Name, header.Value},
				{footer.Name, footer.Value},
				{playButton.Name, playButton.Value},
				{placementParameter.Name, placementParameter.Value},
			};
		}
	}
}
