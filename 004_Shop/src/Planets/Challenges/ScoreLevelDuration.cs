namespace Planets.Challenges
{
    /// <summary>
    /// The score to reach, the seconds given and the seconds added per bonus.
    /// </summary>
    public class ScoreLevelDuration
    {
        public ScoreLevelDuration(int targetScore, int seconds, int bonusSeconds)
        {
        }
    }
}
