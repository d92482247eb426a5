/*
 * Drives a progress notification. DisplayGoldMedalProgress and DisplayTrialProgress fill in counts
 * one below the current gold or trial amount, set the stored progress to match, and fire an
 * animator trigger after a delay. DisplayCurrentGoldMedalAmount, DisplayCurrentTrialAmount and
 * DisplayCurrentGlobalProgress then show the present values; the last one counts the percentage up
 * from the stored value. All counts come from DataManager.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class NotificationPanel : MonoBehaviour
{
    [SerializeField] private Animator m_Animator;
  
    [Header("Gold medals")]
    [SerializeField] private Text m_CurrentGoldMedalAmountText;
    [SerializeField] private Text m_TotalGoldMedalAmountText;

    [Header("Trials")]
    [SerializeField] private Text m_CurrentTrialAmountText;
    [SerializeField] private Text m_TotalTrialAmountText;

    [Header("Global progress")]
    [SerializeField] private Text m_GlobalProgressText;
    /// <summary>
    /// The progress value currently shown, which is where the count-up starts.
    /// </summary>
    private float m_GlobalProgress;

    [Header("Misc")]
    [SerializeField] private float m_GoldNotifDelay = 5f;
    [SerializeField] private float m_TrialNotifDelay = 4f;
    /// <summary>
    /// Progress fraction added per second during the count-up; 0.02 is two percentage points per
    /// second.
    /// </summary>
    [SerializeField] private float m_PercentProgressStep = 0.02f;

    public void DisplayGoldMedalProgress()
    {
        // Index 2 of the medal counts is read as the gold count; subtracting one shows one medal
        // fewer until DisplayCurrentGoldMedalAmount writes the full count.
        int currentGoldMedalAmount = DataManager.GetMedalsCount()[2] - 1;

        m_GlobalProgress = DataManager.GetGlobalProgressWithGoldAmount(currentGoldMedalAmount);

        // The gold total is one less than the length of the level list.
        m_TotalGoldMedalAmountText.text = "/" + (MainMenu.LevelManager.Instance.levels.Count - 1).ToString();
        m_CurrentGoldMedalAmountText.text = currentGoldMedalAmount.ToString();
        m_GlobalProgressText.text = GetPercentDisplayFormat(m_GlobalProgress);

        StartCoroutine(ShowGoldNotifAnimDelayed(m_GoldNotifDelay));
    }

    private IEnumerator ShowGoldNotifAnimDelayed(float aDelay)
    {
        yield return new WaitForSeconds(aDelay);
        m_Animator.SetTrigger("DisplayGoldProgress");
    }

    public void DisplayTrialProgress()
    {
        // One below the completed trial count, matching the gold case.
        int currentTrialAmount = DataManager.GetCompletedTrialLevelCount() - 1;

        m_TotalTrialAmountText.text = "/" + MainMenu.LevelManager.Instance.trialLevels.Count.ToString();
        m_CurrentTrialAmountText.text = currentTrialAmount.ToString();
        // The stored progress starts at the pre-trial value so IncrementProgressAnimated counts up
        // from there.
        m_GlobalProgress = DataManager.GetGlobalProgressWithTrialAmount(currentTrialAmount);
        m_GlobalProgressText.text = GetPercentDisplayFormat(m_GlobalProgress);

        StartCoroutine(ShowTrialNotifAnimDelayed(m_TrialNotifDelay));
    }

    private IEnumerator ShowTrialNotifAnimDelayed(float aDelay)
    {
        yield return new WaitForSeconds(aDelay);
        m_Animator.SetTrigger("DisplayTrialProgress");
    }

    public void DisplayCurrentGoldMedalAmount()
    {
        m_CurrentGoldMedalAmountText.text = DataManager.GetMedalsCount()[2].ToString();
    }

    public void DisplayCurrentTrialAmount()
    {
        m_CurrentTrialAmountText.text = DataManager.GetCompletedTrialLevelCount().ToString();
    }

    public void DisplayCurrentGlobalProgress()
    {
        float targetProgress = DataManager.GetGlobalProgress();
        StartCoroutine(IncrementProgressAnimated(targetProgress));
    }

    private IEnumerator IncrementProgressAnimated(float aTargetProgress)
    {
        // Example: going from 0.40 to 0.45 at the default step takes 2.5 seconds; if the target is
        // not above the stored value, nothing changes.
        while (m_GlobalProgress < aTargetProgress)
        {
            var incrementProgress = m_PercentProgressStep * Time.deltaTime;
            // Clamped so the last step lands exactly on the target.
            m_GlobalProgress = Mathf.Min(m_GlobalProgress + incrementProgress, aTargetProgress);
            m_GlobalProgressText.text = GetPercentDisplayFormat(m_GlobalProgress);
            yield return 0;
        }
    }

    private string GetPercentDisplayFormat(float aPerc)
    {
        // Example: 0.4567 becomes "45.7%".
        return string.Format("{0:0.0}%", aPerc * 100);
    }
}
