// Stand-in for the GameAnalytics SDK's namespace GameAnalyticsSDK: the game only names the namespace
// (using), so GameAnalytics stands here with no members.
namespace GameAnalyticsSDK
{
    public static class GameAnalytics
    {
    }
}
