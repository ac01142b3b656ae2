using System;
using System.Collections.Generic;
using Dratenex.CrossPromo.Analytics;
using Dratenex.CrossPromo.Cache;
using Dratenex.CrossPromo.Configuration;
using Dratenex.CrossPromo.Data;
using Dratenex.CrossPromo.Utils;
using Prinomex.Base;
using Prinomex.Utils.Geolocation;
using UnityEngine;

namespace Dratenex.CrossPromo.Adapter.ServiceLocator
{
    /// <summary>
    /// CT is the concrete subclass itself, so Instance is typed as that subclass and new() lets
    /// this base create it.
    /// </summary>
    public abstract class CrossPromoInstaller<CT> where CT : CrossPromoInstaller<CT>, new()
    {
        private Dictionary<Type, Func<object>> dependencies;
        private static CT instance;
        private readonly Dictionary<CrossPromoView, CrossPromoController> installedViews = new Dictionary<CrossPromoView, CrossPromoController>();

        public static CT Instance => instance ?? (instance = new CT());

        protected CrossPromoInstaller()
        {
            Init();
        }

        public T Get<T>() where T : class
        {
            // A type with no registered factory throws KeyNotFoundException.
            return (T)dependencies[typeof(T)]();
        }

        /// <summary>
        /// The game's analytics and statistics are asked of the subclass on each Get; every other
        /// part is made once, on its first Get, and shared (one cache, one repository).
        /// </summary>
        private void Init()
        {
            dependencies = new Dictionary<Type, Func<object>>();
            var singletons = new Dictionary<Type, object>();
            void Singleton<T>(Func<T> factory) => dependencies[typeof(T)] = () => singletons.CreateInstance(factory);

            dependencies[typeof(IAnalytics)] = CreateIAnalytics;
            dependencies[typeof(IGameStatsProvider)] = CreateIGameStatsProvider;
            Singleton(CreateICrossPromoAnalytics);
            Singleton(CreateCrossPromoFeatureSelector);
            Singleton<ICrossPromoConfig>(() => Resources.Load<CrossPromoConfig>("CrossPromoConfig"));
            Singleton(() => new GeolocationManager());
            Singleton(() => new CrossPromoCacheController());
            Singleton(() => new CrossPromoStorage(Get<ICrossPromoConfig>()));
            Singleton(() =>
            {
                PlayerLevelCondition.GameStatsProvider = Get<IGameStatsProvider>();
                return new CrossPromoFeatureProcessor(Get<GeolocationManager>(), Get<ICrossPromoFeatureSelector>(), Get<ICrossPromoConfig>());
            });
            Singleton(() => new CrossPromoRepository(Get<CrossPromoStorage>(), Get<CrossPromoFeatureProcessor>(), Get<CrossPromoCacheController>()));
        }

        /// <summary>
        /// Each view gets its own model (its pick and counters) and controller over the shared
        /// repository and cache, and asks for its first banner; a view is installed once. Shown
        /// again, it plays the banner its model moved to when it was hidden, and stays hidden when
        /// there is none or that one is past its limits.
        /// </summary>
        public void Install(CrossPromoView crossPromoView)
        {
            if (installedViews.TryGetValue(crossPromoView, out var installed))
            {
                if (!installed.HasBanner || !installed.CanShowBanner) crossPromoView.gameObject.SetActive(false);
                return;
            }
            CrossPromoAnalytics.Analytics = Get<IAnalytics>();
            CrossPromoAnalytics.CrossPromoTracker = Get<ICrossPromoAnalytics>();
            var model = new CrossPromoModel(Get<CrossPromoRepository>(), Get<IGameStatsProvider>(), Get<CrossPromoCacheController>());
            model.Init();
            var controller = new CrossPromoController(model);
            controller.Bind(crossPromoView);
            installedViews[crossPromoView] = controller;
            model.OnBannerRequested();
        }

        protected abstract ICrossPromoAnalytics CreateICrossPromoAnalytics();
        protected abstract IAnalytics CreateIAnalytics();
        protected abstract IGameStatsProvider CreateIGameStatsProvider();
        protected abstract ICrossPromoFeatureSelector CreateCrossPromoFeatureSelector();
    }

    internal static class SingletonExtension
    {
        public static T CreateInstance<T>(this Dictionary<Type, object> dictionary, Func<T> factory)
        {
            object value;
            // The factory runs only on the first request for T; later calls return the stored
            // instance and ignore their factory.
            if (!dictionary.TryGetValue(typeof(T), out value))
            {
                value = factory();
                dictionary[typeof(T)] = value;
            }
            return (T)value;
        }
    }
}
