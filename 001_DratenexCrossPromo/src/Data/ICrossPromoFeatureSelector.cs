using System.Threading.Tasks;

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
	}
}
