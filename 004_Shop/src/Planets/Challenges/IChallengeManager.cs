using System;

namespace Planets.Challenges
{
    /// <summary>
    /// Queues challenges; each one's result reaches its callback when it ends.
    /// </summary>
    public interface IChallengeManager
    {
        void AddChallenge(Challenge challenge, Action<ChallengeResults> onResult);

        void Finish(ChallengeResults result);
    }
}
