// Stand-in for the GameAnalytics SDK (not available here): no network; design events are printed.
using System;

namespace GameAnalyticsSDK
{
    public static class GameAnalytics
    {
        public static void NewDesignEvent(string eventName) { Console.WriteLine($"design event {eventName}"); }
    }
}
