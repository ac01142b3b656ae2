/*
 * Loads the cross-promo banners once and serves them by id. Awaiting the repository starts the
 * load on first use: it makes a cache controller if none was passed, awaits it, fetches the JSON
 * through storage and has the processor turn it into banner lists keyed by id. Later awaits reuse
 * the same awaiter, so the load runs once, and GetCrossPromo awaits it before every lookup.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Dratenex.CrossPromo.Cache;
using Dratenex.CrossPromo.Configuration;
using UnityEngine;

namespace Dratenex.CrossPromo.Data
{
    public class CrossPromoRepository
    {
        private Dictionary<string, List<CrossPromoData>> _crossPromoBanners;
        private CrossPromoCacheController crossPromoCacheController;
        private CrossPromoStorage crossPromoStorage;
        private CrossPromoFeatureProcessor crossPromoFeatureProcessor;
        private TaskAwaiter? loadAwaiter;

        /// <param name="crossPromoCacheController">the app's shared cache; null makes one of its own</param>
        public CrossPromoRepository(CrossPromoStorage crossPromoStorage, CrossPromoFeatureProcessor crossPromoFeatureProcessor,
            CrossPromoCacheController crossPromoCacheController = null)
        {
            this.crossPromoStorage = crossPromoStorage;
            this.crossPromoFeatureProcessor = crossPromoFeatureProcessor;
            this.crossPromoCacheController = crossPromoCacheController;
        }

        public TaskAwaiter GetAwaiter()
        {
            // The awaiter is stored, so concurrent and later awaits share one InitCache run; a
            // load that threw throws again on every later await of this instance.
            if (loadAwaiter == null)
            {
                loadAwaiter = InitCache().GetAwaiter();
            }

            return loadAwaiter.Value;
        }

        public async Task<List<CrossPromoData>> GetCrossPromo(string crosspromoId)
        {
            await this;
            return TryGetCrossPromo(crosspromoId);
        }

        private async Task FetchBanners()
        {
            // The controller is awaitable; it must be ready before the JSON is fetched.
            await crossPromoCacheController;
            var json = await crossPromoStorage.FetchJson();
            // No JSON (offline without a copy on disk, or "{}") gives no banners, not a broken load.
            _crossPromoBanners = json == null ? new Dictionary<string, List<CrossPromoData>>() : await crossPromoFeatureProcessor.Process(json);
        }

        private async Task InitCache()
        {
            crossPromoCacheController = crossPromoCacheController ?? new CrossPromoCacheController();
            await FetchBanners();
        }

        private List<CrossPromoData> TryGetCrossPromo(string crosspromoId)
        {
            // Unknown ids give an empty list, never null.
            _crossPromoBanners.TryGetValue(crosspromoId, out var banners);
            return banners ?? new List<CrossPromoData>(0);
        }
    }
}
