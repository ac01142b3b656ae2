/*
 * Turns raw remote-config features into lists of CrossPromoData keyed by feature identifier. Each
 * value is deserialized by the feature selector and skipped when unknown or when the player level
 * check fails. A country code is fetched from geolocation only when
 * InAppCampaignCondition.IsValid() is true. Entries survive only for a target country and when
 * they name this app, and each kept entry is reduced to one segment's content before conversion.
 * All steps add to one log that is written once at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Dratenex.CrossPromo.Configuration;
using Dratenex.CrossPromo.RemoteConfig.Model;
using Dratenex.CrossPromo.Utils;
using Dratenex.Logger;
using Prinomex.Utils.Geolocation;
using UnityEngine;

namespace Dratenex.CrossPromo.Data
{
    public class CrossPromoFeatureProcessor
    {
        private GeolocationManager geolocationManager;
        private ICrossPromoFeatureSelector crossPromoFeatureSelector;
        private ICrossPromoConfig crossPromoConfig;

        public CrossPromoFeatureProcessor(GeolocationManager geolocationManager,
            ICrossPromoFeatureSelector crossPromoFeatureSelector, ICrossPromoConfig crossPromoConfig)
        {
            this.geolocationManager = geolocationManager;
            this.crossPromoFeatureSelector = crossPromoFeatureSelector;
            this.crossPromoConfig = crossPromoConfig;
        }

        /// <summary>
        /// A key is absent when its feature did not deserialize or failed the level check. A
        /// feature that passed but kept no entries still maps to an empty list.
        /// </summary>
        public async Task<Dictionary<string, List<CrossPromoData>>> Process(Dictionary<string, object> features)
        {
            var logBuilder = new StringBuilder();
            logBuilder.AppendLine($"{nameof(CrossPromoFeatureProcessor)}.{nameof(Process)}()");

            var validFeatures = new Dictionary<string, List<CrossPromoData>>();
            foreach (var feature in features)
            {
                var deserializedFeature = crossPromoFeatureSelector.GetFeatureByIdentifier(feature.Key, feature.Value);
                if (deserializedFeature == null)
                {
                    GlobalLogger.Instance.Log($"Missing feature for identifier: {feature.Key}");
                    continue;
                }

                var crossPromoFeature = deserializedFeature.Value;
                if (!PlayerLevelCondition.IsValid(crossPromoFeature.minLevelNumber))
                {
                    continue;
                }

                // Evaluated again for every feature, and with it the geolocation lookup.
                var countryNeedValidation = InAppCampaignCondition.IsValid();
                logBuilder.AppendLine($"{nameof(countryNeedValidation)}=={countryNeedValidation}");

                // Stays empty when country validation is off. A null geoData makes it null
                // instead.
                var countryCode = string.Empty;

                if (countryNeedValidation)
                {
                    if (!geolocationManager.GeoInitDone())
                    {
                        await TaskCompleter.Get;
                    }

                    // Before this call, a geolocation that has not finished initializing first
                    // makes the loop await TaskCompleter.Get.
                    var geoData = await geolocationManager.GetGeoData();
                    countryCode = geoData?.CountryCode;
                }
                logBuilder.AppendLine($"{nameof(countryCode)}=={countryCode}");

                var identifier = Application.identifier;
                logBuilder.AppendLine($"storeId=={identifier}");

                // An entry matches when the app identifier equals either its appleAppId or its
                // package. For example, identifier "com.a.b" keeps an entry whose package is
                // "com.a.b" even when its appleAppId differs.
                var entries = InAppCampaignCondition.IsTargetCountry(countryCode)
                    ? crossPromoFeature.banners
                        .Where(entry => identifier == entry.appleAppId || identifier == entry.package)
                        .ToList()
                    : new List<CrossPromoFeature.Entry>();

                // ConvertToData reads only the limits and minimum level from this copy. Its
                // banners list is the filtered one, not the config's.
                var filteredFeature = new CrossPromoFeature()
                {
                    banners = entries,
                    minLevelNumber = crossPromoFeature.minLevelNumber,
                    impressionLimit = crossPromoFeature.impressionLimit,
                    clickLimit = crossPromoFeature.clickLimit,
                    repeat = crossPromoFeature.repeat
                };

                // Keys come from the input dictionary, so Add never meets a duplicate.
                validFeatures.Add(feature.Key, ApplySegmentation(filteredFeature, entries, countryCode));
            }

            var log = logBuilder.ToString();
            DratenexDebug.Log(log);
            GlobalLogger.Instance.Log(log);
            return validFeatures;
        }

        private List<CrossPromoData> ApplySegmentation(CrossPromoFeature feature, List<CrossPromoFeature.Entry> entries,
            string countryCode)
        {
            var result = new List<CrossPromoData>(entries.Count);
            foreach (var entry in entries)
            {
                // Each entry yields exactly one data item, built from the content its segment
                // selects.
                result.Add(entry.content.SegmentedValue().ConvertToBanner().ConvertToData(feature, entry, countryCode));
            }

            return result;
        }
    }
}
