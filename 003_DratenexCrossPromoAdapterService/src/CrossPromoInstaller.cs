using System;
using System.Collections.Generic;
using Dratenex.CrossPromo.Analytics;
using Dratenex.CrossPromo.Data;
using Prinomex.Base;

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

        public static CT Instance => instance ?? (instance = new CT());

        public T Get<T>() where T : class
        {
            // A type with no registered factory throws KeyNotFoundException.
            return (T)dependencies[typeof(T)]();
        }

        private void Init()
        {
        }

        public void Install(CrossPromoView crossPromoView)
        {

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
