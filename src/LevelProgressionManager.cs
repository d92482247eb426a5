using System;
using UnityEngine;

/// <summary>
/// Runs a level: times the run from Start until the golem passes MaxX, then records it and hands
/// on to the menu's victory panel; the golem's death shows game over with its progress.
/// </summary>
public class LevelProgressionManager : MonoBehaviour
{
    private static LevelProgressionManager _instance;
    public static LevelProgressionManager Instance { get { return _instance; } }

    /// <summary>
    /// The course along x that the progression bar measures; the run ends past MaxX.
    /// </summary>
    public float MinX;
    public float MaxX;

    /// <summary>
    /// Time.time stamps; 0 means not set yet.
    /// </summary>
    public float StartTime { get; private set; }
    public float EndTime { get; private set; }

    public MainMenu.Level Level { get; private set; }

    public event Action OnLevelEnd;

    public void Awake()
    {
        _instance = this;
        Level = LevelProgressionSceneTraveler.Level;
    }

    public void Start()
    {
        StartTime = Time.time;
        Player.Current.GetComponent<Health>().onDeath.AddListener(OnPlayerDeath);
    }

    public void Update()
    {
        if (EndTime == 0 && Player.Current.transform.position.x > MaxX)
        {
            EndLevel();
        }
    }

    private void EndLevel()
    {
        EndTime = Time.time;
        if (OnLevelEnd != null)
        {
            OnLevelEnd();
        }

        MainMenu.LevelManager levelManager = MainMenu.LevelManager.Instance;
        if (Level == null || levelManager == null)
        {
            return;
        }

        float time = EndTime - StartTime;
        bool trial = levelManager.IsCurrentLevelTrial;
        DataManager.LevelData data = DataManager.GetLevelData(Level.levelId);
        bool firstDone = !data.FirstDone;
        int goldCount = DataManager.GetMedalsCount()[2];
        bool betterMedal = DataManager.CompleteLevel(Level, time, trial);

        if (trial)
        {
            levelManager.ShowLevelVictoryPanelTrial(Level, data, time, firstDone);
        }
        else
        {
            levelManager.ShowLevelVictoryPanel(Level, data, time, betterMedal);
        }

        StatsTracker.OnLevelCompleted(Level.levelId);
        if (trial && firstDone)
        {
            StatsTracker.OnTrialCompleted();
        }
        if (DataManager.GetMedalsCount()[2] != goldCount)
        {
            StatsTracker.OnGoldMedalCountChanged();
        }
        if (SocialManager.Instance != null)
        {
            SocialManager.Instance.UpdateProgress();
        }

        // Saved last, after the victory panel has raised the max level reached.
        DataManager.Save();
    }

    private void OnPlayerDeath()
    {
        if (EndTime != 0 || Level == null || MainMenu.LevelManager.Instance == null)
        {
            return;
        }

        float progress = Mathf.Clamp01((Player.Current.transform.position.x - MinX) / (MaxX - MinX));
        MainMenu.LevelManager.Instance.ShowGameOverPanel(Level, progress);
    }

    public void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }
}
