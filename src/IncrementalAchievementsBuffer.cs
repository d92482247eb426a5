/*
 * Uses the same threshold lookup as IncrementalAchievements, but ReceiveIncrement only validates
 * and counts. Progress goes out later in one batch when UpdateAchievementsProgress flushes the
 * count. For example, increments 3, 4 and 5 followed by a flush send 3 to each achievement whose
 * threshold is above 5.
 */
using System.Collections.Generic;

public class IncrementalAchievementsBuffer
{
    private readonly SocialManager _socialManager;
    private readonly Dictionary<int, string> _achievements;
    /// <summary>
    /// Only the latest value is kept, and the flush compares against it alone.
    /// </summary>
    private int _lastIncrement;
    private int _count;

    public IncrementalAchievementsBuffer(SocialManager socialManager)
    {
        _socialManager = socialManager;
        _achievements = new Dictionary<int, string>();
    }

    public void RegisterAchievements(string id, int value)
    {
        _achievements.Add(value, id);
    }

    public void ReceiveIncrement(int value)
    {
        _lastIncrement = value;
        _count++;

        string achievementId;
        if (_achievements.TryGetValue(value, out achievementId))
        {
            _socialManager.SendAchievementValidation(achievementId);
        }
    }

    public void UpdateAchievementsProgress()
    {
        foreach (KeyValuePair<int, string> achievement in _achievements)
        {
            if (_lastIncrement < achievement.Key)
            {
                _socialManager.SendAchievementUpdate(achievement.Value, _count);
            }
        }
        // Reset after sending, so the next flush reports only the increments received since this
        // one; _lastIncrement is not reset.
        _count = 0;
    }
}
