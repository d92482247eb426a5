/*
 * Maps zone ids to leaderboard ids. On level completion, it finds the level's zone, asks
 * DataManager for that zone's best time, and submits the time in milliseconds only when both a
 * leaderboard and a time exist.
 */
using System.Collections.Generic;
using UnityEngine;
using MainMenu;


public class ZoneLeaderboards
{
    private readonly SocialManager _socialManager;
    private readonly Dictionary<int, string> _leaderboards;

    public ZoneLeaderboards(SocialManager socialManager)
    {
        _socialManager = socialManager;
        _leaderboards = new Dictionary<int, string>();
    }

    public void RegisterLeaderboard(string id, int zoneId)
    {
        _leaderboards.Add(zoneId, id);
    }

    public void OnLevelCompleted(int levelId)
    {
        // Ids up to 40 index the regular levels list directly; higher ids are searched among trial
        // levels by levelId, and Find returns null when nothing matches.
        Level level = levelId <= 40 ? LevelManager.Instance.levels[levelId] : LevelManager.Instance.trialLevels.Find(x => x.levelId == levelId);

        string leaderboardId;
        float bestTime;
        if (_leaderboards.TryGetValue(level.zoneId, out leaderboardId) && DataManager.GetBestTimeByZone(level.zoneId, out bestTime))
        {
            _socialManager.UpdateLeaderboard(leaderboardId, (long)(bestTime * 1000f));
        }
    }
}
