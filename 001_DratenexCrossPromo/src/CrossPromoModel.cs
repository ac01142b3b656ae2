using System;
using System.Collections.Generic;
using Dratenex.CrossPromo.Cache;
using Dratenex.CrossPromo.Data;
using Prinomex.Base;
using UnityEngine;

namespace Dratenex.CrossPromo
{
    /// <summary>
    /// Holds the loaded banner list, the current pick and the counters checked against that pick's
    /// limits.
    /// </summary>
    public class CrossPromoModel
    {
        public event Action<CrossPromoBanner> OnCrossPromoLoaded = _ => { };
        public event Action OnNoCrossPromo = () => { };
        public bool hasShown = false;

        private bool HasBanners => _crossPromoBanners != null && _crossPromoBanners.Count > 0;

        private CrossPromoRepository _crossPromoRepository;

        private List<CrossPromoData> _crossPromoBanners;
        private CrossPromoData? _currentBannerData;
        public CrossPromoBanner? CurrentBanner { get; private set; }

        private IGameStatsProvider _gameStatsProvider;
        private CrossPromoCacheController crossPromoCacheController;

        private int impressionCounter;
        private int clickCounter;
        private int repeatCounter;

        /// <summary>
        /// A limit of zero or less means unlimited. Counters compare with &lt;=, so with repeat 2
        /// the banner may still load after two impressions and stops after three. Throws if no
        /// banner has been picked yet.
        /// </summary>
        public bool CanShowBanner =>
            (repeatCounter <= _currentBannerData.Value.Repeat || _currentBannerData.Value.Repeat <= 0) &&
            (_currentBannerData.Value.ImpressionLimit <= 0 || impressionCounter <= _currentBannerData.Value.ImpressionLimit) &&
            (_currentBannerData.Value.ClickLimit <= 0 || clickCounter <= _currentBannerData.Value.ClickLimit);

        /// <param name="crossPromoCacheController">the app's shared cache; null makes one of its own in Init</param>
        public CrossPromoModel(CrossPromoRepository crossPromoRepository, IGameStatsProvider gameStatsProvider,
            CrossPromoCacheController crossPromoCacheController = null)
        {
            _crossPromoRepository = crossPromoRepository;
            _gameStatsProvider = gameStatsProvider;
            this.crossPromoCacheController = crossPromoCacheController;
        }

        public void OnBannerClicked()
        {
            clickCounter++;
        }

        public void OnBannerImpression()
        {
            impressionCounter++;
            repeatCounter++;
        }

        /// <summary>
        /// A banner whose video fails is dropped for this session and the next one is picked; with
        /// none left the model reports that there is no banner.
        /// </summary>
        public void OnBannerError()
        {
            var failedAd = _currentBannerData?.Ad;
            _crossPromoBanners = _crossPromoBanners?.FindAll(data => data.Ad != failedAd);
            _currentBannerData = GetNextBannerData();
            UpdateCurrentBanner();
        }

        /// <summary>
        /// hasShown is set before the asynchronous fetch completes.
        /// </summary>
        public void OnBannerRequested()
        {
            FetchCrossPromo(CrossPromo.RECOMMENDATION_ID);
            hasShown = true;
        }

        public void Init()
        {
            crossPromoCacheController = crossPromoCacheController ?? new CrossPromoCacheController();
            this.crossPromoCacheController.OnCacheUpdated += this.CrossPromoCacheControllerOnCacheUpdated;
        }

        /// <summary>
        /// Only a cache update for the current banner's video refreshes it; others are ignored. The
        /// cache reports the local file, so it is compared with the cached file of the video URL.
        /// </summary>
        public void CrossPromoCacheControllerOnCacheUpdated(string filePath)
        {
            if (_currentBannerData == null || crossPromoCacheController.GetFromCache(_currentBannerData.Value.BannerUrl) != filePath) return;

            UpdateCurrentBanner();
        }

        private void UpdateCurrentBanner()
        {
            if (_currentBannerData == null)
            {
                CurrentBanner = null;
                OnNoCrossPromo?.Invoke();
                return;
            }

            // The view plays the cached file of the video once the cache holds it.
            var videoUrl = _currentBannerData.Value.BannerUrl;
            CurrentBanner = _currentBannerData.Value.ConvertToBanner(crossPromoCacheController.HasCachedVersion(videoUrl) ? crossPromoCacheController.GetFromCache(videoUrl) : null);
            OnCrossPromoLoaded?.Invoke(CurrentBanner.Value);
        }

        /// <summary>
        /// async void: callers cannot await this, and exceptions from GetCrossPromo are not returned
        /// to them.
        /// </summary>
        public async void FetchCrossPromo(string crosspromoId)
        {
            if (string.IsNullOrEmpty(crosspromoId)) return;

            // With a cached version the current pick is reused as is, without reloading or
            // repicking.
            if (crossPromoCacheController.HasCachedVersion(crosspromoId))
            {
                UpdateCurrentBanner();
                return;
            }

            var crossPromoData = await _crossPromoRepository.GetCrossPromo(crosspromoId);

            if (crossPromoData == null)
            {
                OnNoCrossPromo?.Invoke();
                return;
            }

            _crossPromoBanners = crossPromoData;
            _currentBannerData = GetWeightedBanner(_crossPromoBanners);

            UpdateCurrentBanner();
        }

        public void NextBanner()
        {
            // With no banners at all there is nothing to move to (hiding the view must not loop).
            if (!HasBanners) return;
            _currentBannerData = GetNextBannerData();
            UpdateCurrentBanner();
        }

        /// <summary>
        /// With one banner it repeats; with several, the current one is excluded so the same ad
        /// never plays twice in a row. With none picked, none is excluded.
        /// </summary>
        private CrossPromoData? GetNextBannerData()
        {
            if (!HasBanners) return null;
            if (_crossPromoBanners.Count <= 1) return _crossPromoBanners[0];

            var currentBannerId = _currentBannerData?.Ad;
            var otherBanners = _crossPromoBanners.FindAll(data => _currentBannerData == null || data.Ad != currentBannerId);
            return GetWeightedBanner(otherBanners);
        }

        /// <summary>
        /// Roulette selection: weights 1, 3 give a total of 4; a roll of 2.5 passes 1 and lands on
        /// the second banner at 4. Null when the list is empty.
        /// </summary>
        private static CrossPromoData? GetWeightedBanner(IReadOnlyCollection<CrossPromoData> crossPromoBanners)
        {
            var summaryWeight = 0f;
            foreach (var banner in crossPromoBanners)
            {
                summaryWeight += banner.Weight;
            }

            var rnd = UnityEngine.Random.Range(0f, summaryWeight);
            var currentWeight = 0f;
            foreach (var banner in crossPromoBanners)
            {
                currentWeight += banner.Weight;
                if (currentWeight >= rnd)
                {
                    return banner;
                }
            }

            return null;
        }
    }
}
