/*
 * Read-only country name and code, shared by the manager and its result types.
 */
namespace Prinomex.Utils.Geolocation
{
  public interface IGeoData
  {
    string Country { get; }

    string CountryCode { get; }
  }
}
