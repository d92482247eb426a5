/*
 * Submits the player's total best time to one leaderboard on every level completion, but only
 * while the max level reached is exactly 40; the time, kept in seconds, is sent as whole
 * milliseconds.
 */
using UnityEngine;
using MainMenu;

public class GlobalLeaderboard
{
    private readonly SocialManager _socialManager;
    private readonly string _leaderboard;

    public GlobalLeaderboard(SocialManager socialManager, string leaderboard)
    {
        _socialManager = socialManager;
        _leaderboard = leaderboard;
    }

    public void OnLevelCompleted(int levelId)
    {
        int maxLevelReached = DataManager.GetMaxLevelReached();
        if (maxLevelReached == 40)
        {
            float totalBestTime = DataManager.GetTotalBestTime();
            // The cast truncates, so a total of 83.4567 seconds is sent as 83456.
            _socialManager.UpdateLeaderboard(_leaderboard, (long)(totalBestTime * 1000f));
        }
    }
}
