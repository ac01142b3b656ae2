   /// <summary>
   /// Enum of mission kinds with None as zero. It is followed by the static TagManager, whose three
   /// string constants are compiled into the code that uses them.
   /// </summary>
   public enum MissionType
    {
        None,
        CompleteNLevels,
        CollectNCoins,
        CompleteLevelWithFirstTime,
        KnockDownNHumans,
        ScoreNGoals,
        BALLS_DROP,
        RUSH,
        ECONOMY,
        ACHIEVEMENTS,
        USE_BOOST,
        RATE_UP,
        EXPERIENCE
    }

    public static class TagManager
    {
        public const string BARBELLS = "Barbells";
        public const string BALL = "ball";
        public const string CHARACTER = "character";
    }
