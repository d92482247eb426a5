/*
 * Validates an achievement when the exact value it was registered under is received; any other
 * value does nothing, and no progress is ever reported.
 */
using System.Collections.Generic;

public class OneTimeAchievements
{
    private readonly SocialManager _socialManager;
    private readonly Dictionary<int, string> _achievements;

    public OneTimeAchievements(SocialManager socialManager)
    {
        _socialManager = socialManager;
        _achievements = new Dictionary<int, string>();
    }

    public void RegisterAchievements(string id, int value)
    {
        // Keyed by value, so a second id under the same value throws.
        _achievements.Add(value, id);
    }

    public void Receive(int value)
    {
        string achievementId;
        if (_achievements.TryGetValue(value, out achievementId))
        {
            _socialManager.SendAchievementValidation(achievementId);
        }
    }
}
