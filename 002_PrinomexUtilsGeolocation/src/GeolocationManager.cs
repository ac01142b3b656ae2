/*
 * Fetches a country name and code over HTTP and exposes them as IGeoData. GetGeoData stores one
 * task that creates a GeoDataHandler, requests JSON from the configured URL and deserializes it
 * into GeoDataInternal. Any exception turns that task's result into null. The manager's own
 * properties read through the handler most recently made by GetIpGeoData, so they return null
 * until its request completes.
 */
using System;
using System.Net;
using System.Net.Cache;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Threading.Tasks;

namespace Prinomex.Utils.Geolocation
{
  public class GeolocationManager : IGeoData
  {
    // The setting PRINOMEX_GEOLOCATION_URL points the lookup at another server (e.g. a local one).
    private static string IP_GEO_API_URL => Environment.GetEnvironmentVariable("PRINOMEX_GEOLOCATION_URL") ?? "https://extreme-ip-lookup.com/json/";
    private GeoDataHandler _geoData;
    private Task<IGeoData> _geoTask;

    /// <summary>
    /// True once the shared lookup started by GetGeoData has finished (with or without a result).
    /// </summary>
    public bool GeoInitDone()
    {
      // A null task means GetGeoData was never called, so this returns false.
      return this._geoTask != null && this._geoTask.IsCompleted;
    }

    /// <summary>
    /// Starts the lookup on the first call and shares it afterwards; a failed lookup yields null.
    /// </summary>
    public Task<IGeoData> GetGeoData()
    {
      return this._geoTask ?? (this._geoTask = this.RequestGeoDataOrNullAsync());
    }

    private async Task<IGeoData> RequestGeoDataOrNullAsync()
    {
      try
      {
        return await this.GetIpGeoData().RequestGeoDataAsync();
      }
      catch (Exception)
      {
        // Any exception from the request, the response or the deserialization ends here, so
        // awaiting GetGeoData does not throw.
        return null;
      }
    }

    public IGeoDataAsyncHandler GetIpGeoData()
    {
      // Each call replaces the handler that Country and CountryCode read from, even while an
      // earlier request is still pending.
      this._geoData = new GeoDataHandler();
      return this._geoData;
    }

    public string Country
    {
      get
      {
        return this._geoData == null ? null : this._geoData.Country;
      }
    }

    public string CountryCode
    {
      get
      {
        return this._geoData == null ? null : this._geoData.CountryCode;
      }
    }

    private class GeoDataHandler : IGeoDataAsyncHandler, IGeoData
    {
      private IGeoData _geoData;
      private TaskAwaiter<WebResponse> _awaiter;
      private Task<WebResponse> _response;

      public TaskAwaiter<WebResponse> GetAwaiter()
      {
        return this._awaiter;
      }

      public async Task<IGeoData> RequestGeoDataAsync()
      {
        HttpWebRequest webRequest = (HttpWebRequest) WebRequest.Create(IP_GEO_API_URL);
        webRequest.CachePolicy = new RequestCachePolicy(RequestCacheLevel.BypassCache);
        this._response = webRequest.GetResponseAsync();
        // The awaiter is stored before awaiting, so GetAwaiter can return it while the request
        // runs.
        this._awaiter = this._response.GetAwaiter();
        await this._response;
        try
        {
          DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof (GeoDataInternal));
          // If ReadObject yields null, an empty instance is stored, so callers get a non-null
          // result whose fields are null.
          this._geoData = serializer.ReadObject(this._response.Result.GetResponseStream()) as GeoDataInternal ?? new GeoDataInternal();
        }
        finally
        {
          // The response task is cleared whether or not deserialization threw.
          this._response = null;
        }
        return this._geoData;
      }

      public string Country
      {
        get
        {
          return this._geoData == null ? null : this._geoData.Country;
        }
      }

      public string CountryCode
      {
        get
        {
          return this._geoData == null ? null : this._geoData.CountryCode;
        }
      }

      [DataContract]
      private class GeoDataInternal : IGeoData
      {
        /// <summary>
        /// These field names must match the JSON keys, because the serializer uses member names by
        /// default.
        /// </summary>
        [DataMember]
        private string country;
        [DataMember]
        private string countryCode;

        public string Country
        {
          get
          {
            return this.country;
          }
        }

        public string CountryCode
        {
          get
          {
            return this.countryCode;
          }
        }
      }
    }
  }
}
