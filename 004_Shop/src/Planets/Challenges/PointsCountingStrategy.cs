/*
 * How a challenge counts points, given to Challenge's constructor.
 */
namespace Planets.Challenges
{
    public enum PointsCountingStrategy
    {
        AddBonusPoints
    }
}
