using Profile;

namespace Utils
{
    /// <summary>
    /// Design events of an item unlocked by a challenge: start, complete, fail, with the level and
    /// the unlock source.
    /// </summary>
    public class InventoryAnalytics
    {
        private readonly IAnalyticsProvider provider;
        private readonly int level;
        private readonly string source;

        public InventoryAnalytics(IAnalyticsProvider provider, int level, string source)
        {
            this.provider = provider;
            this.level = level;
            this.source = source;
        }

        public void LogDesignStartStorageItem(InventoryType type) => Log("start", type);

        public void LogDesignCompleteStorageItem(InventoryType type) => Log("complete", type);

        public void LogDesignFailStorageItem(InventoryType type) => Log("fail", type);

        private void Log(string step, InventoryType type)
        {
            provider?.LogDesignEvent($"storage_item:{source}:{type}:{step}:{level}");
        }
    }
}
