/*
 * Contract for a type that performs one geolocation request asynchronously.
 */
using System.Threading.Tasks;

namespace Prinomex.Utils.Geolocation
{
  public interface IGeoDataAsyncHandler
  {
    Task<IGeoData> RequestGeoDataAsync();
  }
}
