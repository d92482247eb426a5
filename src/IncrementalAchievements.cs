/*
 * Maps threshold values to achievement ids. Each received value validates the achievement
 * registered at exactly that value, then sends a progress step of 1 to every achievement whose
 * threshold lies above that value.
 */
using System.Collections.Generic;

public class IncrementalAchievements
{
    private readonly SocialManager _socialManager;
    private readonly Dictionary<int, string> _achievements;

    public IncrementalAchievements(SocialManager socialManager)
    {
        _socialManager = socialManager;
        _achievements = new Dictionary<int, string>();
    }

    public void RegisterAchievements(string id, int value)
    {
        // Dictionary.Add throws on a repeated value, so each threshold holds one id.
        _achievements.Add(value, id);
    }

    public void ReceiveIncrement(int value)
    {
        string achievementId;
        if (_achievements.TryGetValue(value, out achievementId))
        {
            _socialManager.SendAchievementValidation(achievementId);
        }
        UpdateAchievementsProgress(value);
    }

    public void UpdateAchievementsProgress(int lastIncrement)
    {
        foreach (KeyValuePair<int, string> achievement in _achievements)
        {
            // With thresholds 10 and 50 and an increment of 10, only the 50 achievement gets an
            // update; the 10 one was already validated in ReceiveIncrement.
            if (lastIncrement < achievement.Key)
            {
                _socialManager.SendAchievementUpdate(achievement.Value, 1);
            }
        }
    }
}
