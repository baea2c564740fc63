// Stand-in for GameAnalytics' Unity SDK: the game only imports the namespace GameAnalyticsSDK and calls nothing in it.
namespace GameAnalyticsSDK
{
    internal static class Imported { }
}
