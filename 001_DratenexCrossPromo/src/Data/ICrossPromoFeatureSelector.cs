using System.Threading.Tasks;
using Dratenex.CrossPromo.RemoteConfig.Model;

namespace Dratenex.CrossPromo.Data
{
	/// <summary>
	/// Decides which feature keys are cross promos and maps each one to a promo name.
	/// </summary>
	public interface ICrossPromoFeatureSelector
	{
		Task<bool> Initialize();

		bool IsCrossPromo(string featureKey);

		string CrossPromoName(string featureKey);

		/// <summary>
		/// The feature held by a cross-promo key, read from its JSON value; null for other keys and
		/// for values that are not a feature.
		/// </summary>
		CrossPromoFeature? GetFeatureByIdentifier(string featureKey, object featureJson);
	}
}
