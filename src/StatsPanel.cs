/*
 * Fills a statistics panel from DataManager and LevelManager each time ShowStatsPanel is called,
 * then activates it; the back button only deactivates it. The panel shows levels reached, gold
 * medals and trials against their totals, an overall completion figure, and per-category counters
 * from the stats data.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatsPanel : MonoBehaviour
{
    [SerializeField] private Button m_BackButton;

    [Header("Progression")]
    [SerializeField] private Text m_TotalCompletion;
    [SerializeField] private Text m_LevelUnlockedAmount;
    [SerializeField] private Text m_LevelUnlockedTotalAmount;
    [SerializeField] private Text m_GoldAmount;
    [SerializeField] private Text m_GoldTotalAmount;
    [SerializeField] private Text m_TrialsAmount;
    [SerializeField] private Text m_TrialsTotalAmount;
    [SerializeField] private Text m_DiamondsAmount;
    [SerializeField] private Text m_DiamondsTotalAmount;

    [Header("Misc")]
    public Text deathText;
    public Text stunnedText;
    public Text burnedText;
    public Text punched1;
    public Text punched2;
    public Text punched3;
    public Text holdPunched;

    void Awake()
    {
        m_BackButton.onClick.AddListener(OnBackButtonClicked);
    }

    public void ShowStatsPanel()
    {
        // Stats are filled before activation, so the first visible frame already shows current
        // values.
        UpdateStats();
        gameObject.SetActive(true);
    }

    public void OnBackButtonClicked()
    {
        gameObject.SetActive(false);
    }

    private void UpdateStats()
    {
        // General completion :
        DataManager.StatsData statsData = DataManager.GetStatsData();

        int levelUnlocked = DataManager.GetMaxLevelReached();
        // The level list length minus one is the level total, and it is reused below as the gold
        // total.
        int totalLevels = MainMenu.LevelManager.Instance.levels.Count - 1;
        m_LevelUnlockedAmount.text = levelUnlocked.ToString();
        m_LevelUnlockedTotalAmount.text = "/" + totalLevels.ToString();

        // Index 2 of the medal counts is treated as the gold count, as in NotificationPanel.
        int goldAcquired = DataManager.GetMedalsCount()[2];
        int totalAvailableGold = totalLevels;
        m_GoldAmount.text = goldAcquired.ToString();
        m_GoldTotalAmount.text = "/" + totalAvailableGold.ToString();

        int trialsAcquired = DataManager.GetCompletedTrialLevelCount();
        int totalAvailableTrials = MainMenu.LevelManager.Instance.trialLevels.Count;
        m_TrialsAmount.text = trialsAcquired.ToString();
        m_TrialsTotalAmount.text = "/" + totalAvailableTrials.ToString();

        float globalCompletion = DataManager.GetGlobalProgress(levelUnlocked, goldAcquired, trialsAcquired);
        // The completion fraction is shown as a percentage with one decimal and no percent sign:
        // 0.523 becomes 52.3.
        m_TotalCompletion.text = string.Format("{0:0.0}", globalCompletion * 100);

        // Misc :
        deathText.text = statsData.DeathCount.ToString();
        stunnedText.text = statsData.Stunned.ToString();
        burnedText.text = statsData.Burned.ToString();
        punched1.text = statsData.Punched1.ToString();
        punched2.text = statsData.Punched2.ToString();
        punched3.text = statsData.Punched3.ToString();
        holdPunched.text = statsData.HoldPunched.ToString();
    }
}
