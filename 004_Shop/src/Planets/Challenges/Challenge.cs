namespace Planets.Challenges
{
    /// <summary>
    /// A challenge's set-up: its length and score goal, how points are generated and counted, and
    /// the tutorial shown first.
    /// </summary>
    public class Challenge
    {
        public Challenge(ScoreLevelDuration duration, FruitGeneratorManager generatorManager, PointsCountingStrategy countingStrategy,
            IFruitGenerator pointsGenerator, Tutorial.TutorialBuffDescriptionShower tutorial)
        {
        }
    }
}
