using Planets.Challenges;
using Utils;

namespace Shop.Impl
{
    /// <summary>
    /// Services the challenge unlock uses: analytics and the challenge queue.
    /// </summary>
    public static class CrosspromoViewScreenModel
    {
        public static IAnalyticsProvider AnalyticsProvider = new AnalyticsManagerProvider();

        public static IChallengeManager ChallengeManager = new ChallengeManager();
    }
}
