using System;

using MainMenu;
/// <summary>
/// Acts as a static counter hub. Gameplay calls increment fields of the StatsData fetched once in
/// the static constructor, then raise an event carrying the new total, so subscribers receive
/// running counts. The level, trial and gold-medal events instead pass values read from DataManager
/// or the caller. An event with no subscribers is skipped.
/// </summary>
public static class StatsTracker
{
    private static DataManager.StatsData _stats;

    public static event Action<int> OnLevelCompletedEvent;
    public static event Action<int> OnTrialCompletedEvent;
    public static event Action<int> OnPlayerDiedEvent;
    public static event Action<int> OnPunched1;
    public static event Action<int> OnPunched2;
    public static event Action<int> OnPunched3;
    public static event Action<int> OnHoldPunched;
    public static event Action<int> OnStunnedEvent;
    public static event Action<int> OnBurnedEvent;
    public static event Action<int> OnGoldMedalCountChangedEvent;

    static StatsTracker()
    {
        // Runs once, on first use of the class, so every later call works on the value fetched
        // here.
        _stats = DataManager.GetStatsData();
    }
    public static void OnAttacked(string name)
    {
        // Only these four attack names are counted; any other name matches no case and changes
        // nothing.
        switch (name)
        {
            case "Punch1":
                _stats.Punched1++;
                if (OnPunched1 != null)
                    OnPunched1(_stats.Punched1);
                break;
            case "Punch2":
                _stats.Punched2++;
                if(OnPunched2!=null)
                    OnPunched2(_stats.Punched2);
                break;
            case "Punch3":
                _stats.Punched3++;
                if(OnPunched3!=null)
                    OnPunched3(_stats.Punched3);
                break;
            // BigPunch is counted in HoldPunched and raised through OnHoldPunched.
            case "BigPunch":
                _stats.HoldPunched++;
                if(OnHoldPunched!=null)
                    OnHoldPunched(_stats.HoldPunched);
                break;
        }
    }

    public static void OnStunned()
    {
        _stats.Stunned++;
        if (OnStunnedEvent != null)
            OnStunnedEvent(_stats.Stunned);
    }

    public static void OnBurned()
    {
        _stats.Burned++;
        if (OnBurnedEvent != null)
            OnBurnedEvent(_stats.Burned);
    }

    public static void OnPlayerDied()
    {
        _stats.DeathCount++;
        if (OnPlayerDiedEvent != null)
            OnPlayerDiedEvent(_stats.DeathCount);
    }

    public static void OnLevelCompleted(int id)
    {
        if (OnLevelCompletedEvent != null)
            OnLevelCompletedEvent(id);
    }

    public static void OnTrialCompleted()
    {
        if (OnTrialCompletedEvent != null)
        {
            // The count is read only when there is a listener, so with no subscribers DataManager
            // is not queried.
            int count = DataManager.GetCompletedTrialLevelCount();
            OnTrialCompletedEvent(count);
        }
    }

    public static void OnGoldMedalCountChanged()
    {
        if (OnGoldMedalCountChangedEvent != null)
        {
            // Takes the element at index 2 of the medal counts, which is the value this gold event
            // reports.
            int goldCount = DataManager.GetMedalsCount()[2];
            OnGoldMedalCountChangedEvent(goldCount);
        }
    }
}
