/*
 * Holds one leaderboard id per level id. When a registered level completes, it submits that
 * level's stored best time in milliseconds; unregistered levels are ignored.
 */
using System.Collections.Generic;
using UnityEngine;
using MainMenu;

public class LevelLeaderboards
{
    private readonly SocialManager _socialManager;
    private readonly Dictionary<int, string> _leaderboards;

    public LevelLeaderboards(SocialManager socialManager)
    {
        _socialManager = socialManager;
        _leaderboards = new Dictionary<int, string>();
    }

    public void RegisterLeaderboard(string id, int levelId)
    {
        // Add throws if the same level id is registered twice.
        _leaderboards.Add(levelId, id);
    }

    public void OnLevelCompleted(int levelId)
    {
        string leaderboardId;
        if (_leaderboards.TryGetValue(levelId, out leaderboardId))
        {
            DataManager.LevelData levelData = DataManager.GetLevelData(levelId);
            // BestTime is multiplied by 1000 and truncated, so 12.3456 becomes 12345.
            _socialManager.UpdateLeaderboard(leaderboardId, (long)(levelData.BestTime * 1000f));
        }
    }
}
