using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// The save: kept in memory, read from PlayerPrefs on first access and written back as one JSON
/// string on Save. Level facts (zones, totals) come from MainMenu.LevelManager.Instance's lists.
/// </summary>
public static class DataManager
{
    private const string SAVE_KEY = "save";
    private const int LOCKED_FPS = 30;
    private const int UNLOCKED_FPS = 60;

    public class LevelData
    {
        public float BestTime { get; set; } = float.MaxValue;
        public bool FirstDone { get; set; }
        public int Attempts { get; set; }
        public bool RateUsAsked { get; set; }
        /// <summary>0 none, 1 bronze, 2 silver, 3 gold.</summary>
        public int Medal { get; set; }
    }

    public class StatsData
    {
        public int Punched1 { get; set; }
        public int Punched2 { get; set; }
        public int Punched3 { get; set; }
        public int HoldPunched { get; set; }
        public int Stunned { get; set; }
        public int Burned { get; set; }
        public int DeathCount { get; set; }
    }

    private class SaveData
    {
        public Dictionary<int, LevelData> Levels { get; set; } = new Dictionary<int, LevelData>();
        public int MaxLevelReached { get; set; }
        public List<int> TrialsCompleted { get; set; } = new List<int>();
        public StatsData Stats { get; set; } = new StatsData();
        public bool FpsLock { get; set; }
        public bool Tutorials { get; set; } = true;
        /// <summary>Index into MainMenuCamera.zonesPoints; entry 0 is never reached by swiping.</summary>
        public int ActiveZone { get; set; } = 1;
        public bool RateUsDisabled { get; set; }
        public List<string> OwnedItems { get; set; } = new List<string>();
        public string EquippedItem { get; set; }
        public int SpentGold { get; set; }
    }

    private static SaveData s_Data;

    private static SaveData Data
    {
        get
        {
            if (s_Data == null)
            {
                Load();
            }
            return s_Data;
        }
    }

    /// <summary>
    /// Rereads the save from PlayerPrefs, dropping what is in memory.
    /// </summary>
    public static void Load()
    {
        string json = PlayerPrefs.GetString(SAVE_KEY, string.Empty);
        s_Data = string.IsNullOrEmpty(json) ? new SaveData() : JsonSerializer.Deserialize<SaveData>(json);
        ApplyFpsLock();
    }

    public static void Save()
    {
        PlayerPrefs.SetString(SAVE_KEY, JsonSerializer.Serialize(Data));
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Returns the stored entry, creating an empty one, so changes made to it are saved.
    /// </summary>
    public static LevelData GetLevelData(int levelId)
    {
        LevelData data;
        if (!Data.Levels.TryGetValue(levelId, out data))
        {
            data = new LevelData();
            Data.Levels.Add(levelId, data);
        }
        return data;
    }

    /// <summary>
    /// Records a finished run: one more attempt, FirstDone, the best time only improving and, for a
    /// normal level, the medal its best time earns; a trial joins the completed trials. Returns
    /// true when the medal improved. The max level reached is left to UpdateMaxLevelReached.
    /// </summary>
    public static bool CompleteLevel(MainMenu.Level level, float time, bool trial)
    {
        LevelData data = GetLevelData(level.levelId);
        data.Attempts++;
        data.FirstDone = true;
        data.BestTime = Mathf.Min(data.BestTime, time);

        if (trial)
        {
            if (!Data.TrialsCompleted.Contains(level.levelId))
            {
                Data.TrialsCompleted.Add(level.levelId);
            }
            return false;
        }

        int medal = GetMedal(level, data.BestTime);
        if (medal <= data.Medal)
        {
            return false;
        }
        data.Medal = medal;
        return true;
    }

    /// <summary>
    /// Medal for a time, ties passing as on the victory panel: 3 gold, 2 silver, 1 bronze, 0 none.
    /// </summary>
    private static int GetMedal(MainMenu.Level level, float time)
    {
        if (time <= level.timeThreeStar) return 3;
        if (time <= level.timeTwoStar) return 2;
        if (time <= level.timeOneStar) return 1;
        return 0;
    }

    public static int GetMaxLevelReached()
    {
        return Data.MaxLevelReached;
    }

    public static void UpdateMaxLevelReached(int levelId, bool save)
    {
        Data.MaxLevelReached = Mathf.Max(Data.MaxLevelReached, levelId);
        if (save)
        {
            Save();
        }
    }

    /// <summary>
    /// Levels holding each medal: index 0 bronze, 1 silver, 2 gold.
    /// </summary>
    public static int[] GetMedalsCount()
    {
        int[] counts = new int[3];
        foreach (LevelData data in Data.Levels.Values)
        {
            if (data.Medal > 0)
            {
                counts[data.Medal - 1]++;
            }
        }
        return counts;
    }

    public static int GetCompletedTrialLevelCount()
    {
        return Data.TrialsCompleted.Count;
    }

    public static float GetGlobalProgress()
    {
        return GetGlobalProgress(GetMaxLevelReached(), GetMedalsCount()[2], GetCompletedTrialLevelCount());
    }

    public static float GetGlobalProgressWithGoldAmount(int goldAcquired)
    {
        return GetGlobalProgress(GetMaxLevelReached(), goldAcquired, GetCompletedTrialLevelCount());
    }

    public static float GetGlobalProgressWithTrialAmount(int trialsAcquired)
    {
        return GetGlobalProgress(GetMaxLevelReached(), GetMedalsCount()[2], trialsAcquired);
    }

    /// <summary>
    /// Levels unlocked, gold medals and trials, each counted against what the game offers, as one
    /// fraction from 0 to 1.
    /// </summary>
    public static float GetGlobalProgress(int levelUnlocked, int goldAcquired, int trialsAcquired)
    {
        MainMenu.LevelManager manager = MainMenu.LevelManager.Instance;
        if (manager == null)
        {
            return 0f;
        }
        int levelCount = manager.levels.Count - 1;
        int total = levelCount * 2 + manager.trialLevels.Count;
        return total <= 0 ? 0f : Mathf.Clamp01((float)(levelUnlocked + goldAcquired + trialsAcquired) / total);
    }

    public static int GetGoldMedalCountByZone(int zoneId)
    {
        return GetZoneLevels(zoneId).FindAll(l => GetLevelData(l.levelId).Medal == 3).Count;
    }

    public static int GetTotalLevelCountByZone(int zoneId)
    {
        return GetZoneLevels(zoneId).Count;
    }

    /// <summary>
    /// The sum of the zone's best times; false while a level of the zone has none.
    /// </summary>
    public static bool GetBestTimeByZone(int zoneId, out float seconds)
    {
        List<MainMenu.Level> levels = GetZoneLevels(zoneId);
        seconds = 0f;
        foreach (MainMenu.Level level in levels)
        {
            float bestTime = GetLevelData(level.levelId).BestTime;
            if (bestTime == float.MaxValue)
            {
                seconds = 0f;
                return false;
            }
            seconds += bestTime;
        }
        return levels.Count > 0;
    }

    /// <summary>
    /// The sum of every level's best time, levels without one left out.
    /// </summary>
    public static float GetTotalBestTime()
    {
        float total = 0f;
        foreach (MainMenu.Level level in GetZoneLevels(-1))
        {
            float bestTime = GetLevelData(level.levelId).BestTime;
            if (bestTime != float.MaxValue)
            {
                total += bestTime;
            }
        }
        return total;
    }

    /// <summary>
    /// The menu's levels (entry 0 is a placeholder) of one zone, or of all zones for -1.
    /// </summary>
    private static List<MainMenu.Level> GetZoneLevels(int zoneId)
    {
        List<MainMenu.Level> result = new List<MainMenu.Level>();
        MainMenu.LevelManager manager = MainMenu.LevelManager.Instance;
        if (manager == null)
        {
            return result;
        }
        for (int i = 1; i < manager.levels.Count; i++)
        {
            if (zoneId == -1 || manager.levels[i].zoneId == zoneId)
            {
                result.Add(manager.levels[i]);
            }
        }
        return result;
    }

    public static StatsData GetStatsData()
    {
        return Data.Stats;
    }

    public static bool IsRateUsPopupDisabled()
    {
        return Data.RateUsDisabled;
    }

    public static void SetRateUsPopupDisabled(bool disabled)
    {
        Data.RateUsDisabled = disabled;
    }

    public static bool IsTutorialsEnabled()
    {
        return Data.Tutorials;
    }

    public static void SetTutorials(bool enabled)
    {
        Data.Tutorials = enabled;
    }

    public static bool IsFpsLockEnabled()
    {
        return Data.FpsLock;
    }

    public static void SetFpsLock(bool enabled)
    {
        Data.FpsLock = enabled;
        ApplyFpsLock();
    }

    private static void ApplyFpsLock()
    {
        Application.targetFrameRate = s_Data.FpsLock ? LOCKED_FPS : UNLOCKED_FPS;
    }

    public static int GetActiveZone()
    {
        return Data.ActiveZone;
    }

    public static void SetActiveZone(int zone)
    {
        Data.ActiveZone = zone;
    }

    public static List<string> GetOwnedItemIds()
    {
        return Data.OwnedItems;
    }

    /// <summary>
    /// Adds a bought item and the gold it cost.
    /// </summary>
    public static void AddOwnedItem(string id, int price)
    {
        Data.OwnedItems.Add(id);
        Data.SpentGold += price;
    }

    public static int GetSpentGold()
    {
        return Data.SpentGold;
    }

    public static string GetEquippedItemId()
    {
        return Data.EquippedItem;
    }

    public static void SetEquippedItemId(string id)
    {
        Data.EquippedItem = id;
    }
}
