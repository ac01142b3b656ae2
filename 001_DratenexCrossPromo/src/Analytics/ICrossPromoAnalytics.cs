/*
 * Per-banner impression and click handling, with no placement passed in.
 */
using Dratenex.CrossPromo.Data;

namespace Dratenex.CrossPromo.Analytics
{
	public interface ICrossPromoAnalytics
	{
		void TrackImpression(CrossPromoBanner banner);

		void TrackClick(CrossPromoBanner banner);
	}
}
