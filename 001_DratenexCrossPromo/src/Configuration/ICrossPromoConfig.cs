/*
 * Read-only source of a configuration URL and a feature key prefix.
 */
namespace Dratenex.CrossPromo.Configuration
{
	public interface ICrossPromoConfig
	{
		string ConfigurationUrl { get; }
		
		string FeaturePrefix { get; }
	}
}
