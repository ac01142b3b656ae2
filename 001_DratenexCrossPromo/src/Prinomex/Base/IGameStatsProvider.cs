namespace Prinomex.Base
{
    /// <summary>
    /// The player's progress as the game keeps it.
    /// </summary>
    public interface IGameStatsProvider
    {
        /// <summary>
        /// Index of the last completed level; -1 when none has been completed yet.
        /// </summary>
        int LastCompletedLevel { get; }
    }
}
