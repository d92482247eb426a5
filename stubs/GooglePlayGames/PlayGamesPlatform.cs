// Stand-in for the Google Play Games plugin (not available here): no network; achievement steps are printed and succeed.
using System;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();

        public static void Activate() { }

        public void IncrementAchievement(string achievementID, int steps, Action<bool> callback)
        {
            Console.WriteLine($"achievement {achievementID} {steps}");
            callback?.Invoke(true);
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    // Holds a type only so that the game's `using GooglePlayGames.BasicApi;` resolves.
    internal enum DataSource { }
}
