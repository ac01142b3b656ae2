using Prinomex.Base;

namespace Dratenex.CrossPromo.Utils
{
    /// <summary>
    /// A feature is shown only from its minimum level on. The player's level is the number of levels
    /// completed (LastCompletedLevel is the index of the last one, -1 for none).
    /// </summary>
    public static class PlayerLevelCondition
    {
        /// <summary>
        /// Set by whoever builds the cross-promo; with none set the player counts as level 0.
        /// </summary>
        public static IGameStatsProvider GameStatsProvider;

        public static bool IsValid(int minLevelNumber)
        {
            var level = GameStatsProvider == null ? 0 : GameStatsProvider.LastCompletedLevel + 1;
            return level >= minLevelNumber;
        }
    }
}
