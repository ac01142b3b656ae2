using System;
using System.Collections.Generic;

namespace Planets.Challenges
{
    /// <summary>
    /// Plays queued challenges in order: Finish reports the result of the one being played and moves
    /// to the next.
    /// </summary>
    public class ChallengeManager : IChallengeManager
    {
        private readonly Queue<KeyValuePair<Challenge, Action<ChallengeResults>>> challenges =
            new Queue<KeyValuePair<Challenge, Action<ChallengeResults>>>();

        public void AddChallenge(Challenge challenge, Action<ChallengeResults> onResult)
        {
            challenges.Enqueue(new KeyValuePair<Challenge, Action<ChallengeResults>>(challenge, onResult));
        }

        public void Finish(ChallengeResults result)
        {
            if (challenges.Count == 0)
            {
                return;
            }
            challenges.Dequeue().Value?.Invoke(result);
        }
    }
}
