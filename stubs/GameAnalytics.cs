// Stand-in for the GameAnalytics SDK: Initialize sends nothing, it only says so in one line.
namespace GameAnalyticsSDK
{
    public static class GameAnalytics
    {
        public static void Initialize() => System.Console.WriteLine("[analytics] initialised (stand-in: nothing is sent)");
    }
}
