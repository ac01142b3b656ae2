/*
 * Fetches the cross-promo JSON from the configured URL and keeps a copy on disk for offline
 * starts. FetchJson tries the network first: a response is written over the copy, and a request
 * that throws any exception falls back to reading the copy. The text is parsed into a dictionary
 * of its top-level keys, and null is returned when there is no text or the object is empty. The
 * copy lives in the persistent data folder, named after the last segment of the configuration URL.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Net;
using System.Threading.Tasks;
using Dratenex.CrossPromo.Configuration;
using UnityEngine;
using UnityEngine.Networking;

namespace Dratenex.CrossPromo.Data
{
    public class CrossPromoStorage
    {
        private readonly string CACHE_PATH;
        private ICrossPromoConfig crossPromoConfig;

        /// <summary>
        /// The copy of the JSON is kept in the persistent data folder.
        /// </summary>
        public CrossPromoStorage(ICrossPromoConfig crossPromoConfig)
        {
            this.crossPromoConfig = crossPromoConfig;
            CACHE_PATH = Application.persistentDataPath;
        }

        public async Task<Dictionary<string, object>> FetchJson()
        {
            // Null here means the request threw; an empty body still counts as a response and is
            // cached.
            var jsonString = await FetchNetwork();

            if (jsonString != null)
            {
                await CacheCrossPromo(jsonString);
            }
            else
            {
                jsonString = await TryGetCachedCrossPromo();
            }

            if (jsonString != null)
            {
                return DeserializeJson(jsonString);
            }
            else
            {
                return null;
            }
        }

        private async Task<string> FetchNetwork()
        {
            Debug.LogWarning("Trying to connect...");
            var jsonString = "";

            try
            {
                var webRequest = WebRequest.Create(crossPromoConfig.ConfigurationUrl);
                var webResponse = await webRequest.GetResponseAsync();
                
                // The response is read as UTF-8, as the cache copy is written and read.
                var encoding = Encoding.UTF8;
                using (var reader = new StreamReader(webResponse.GetResponseStream(), encoding))
                {
                    jsonString = reader.ReadToEnd();
                }

                return jsonString;
            }
            catch (Exception e)
            {
                Debug.Log("Exception : " + e);
                return null;
            }
        }

        private Dictionary<string, object> DeserializeJson(string jsonString)
        {
            var features = SimpleJSON.JSON.Parse(jsonString).AsObject.Dictionary;
            // An empty object gives null, so callers see the same result as when no JSON exists at
            // all.
            return features.Keys.Count == 0 ? null : features;
        }

        private async Task CacheCrossPromo(string jsonString)
        {
            // Example: a URL ending in "/promo.json" is cached as persistentDataPath +
            // "/promo.json"; stage and prod URLs that end in the same file name share one copy.
            var cachePath = CACHE_PATH + "/" + Path.GetFileName(crossPromoConfig.ConfigurationUrl);
            Debug.LogWarning("Cache path : " + cachePath);

            // The false argument overwrites the old copy instead of appending to it.
            using (var writer = new StreamWriter(cachePath, false, Encoding.UTF8))
            {
                await writer.WriteAsync(jsonString);
                await writer.FlushAsync();
            }
        }

        private async Task<string> TryGetCachedCrossPromo()
        {
            // This must build the same path as CacheCrossPromo, so the copy written after a good
            // fetch is found here.
            var path = CACHE_PATH + "/" + Path.GetFileName(crossPromoConfig.ConfigurationUrl);
            Debug.Log("Reading file :" + path);
            if (File.Exists(path))
            {
                using (var file = File.OpenRead(path))
                using (var reader = new StreamReader(file, Encoding.UTF8))
                {
                    return await reader.ReadToEndAsync();
                }
            }

            Debug.LogWarning("File is not exists");
            return null;
        }
    }
}
