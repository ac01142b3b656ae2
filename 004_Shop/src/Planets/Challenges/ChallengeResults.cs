/*
 * The outcome ChallengeManager.Finish passes to a queued challenge's callback.
 */
namespace Planets.Challenges
{
    public enum ChallengeResults
    {
        Win,
        Lose
    }
}
