/*
 * Shows the level time split into seconds and hundredths: the final time once an end time is set,
 * the running time while only a start time is set, and nothing before the level starts.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelTimeDisplayer : MonoBehaviour
{
    public LevelProgressionManager levelProgressionManager;
    public Text second;
    public Text milli;

    public void Awake()
    {
        if (levelProgressionManager == null)
        {
            Debug.LogWarning("LevelProgressionManager required.");
            gameObject.SetActive(false);
        }
    }

    public void Update()
    {
        if (levelProgressionManager.EndTime != 0)
        {
            // The format pads the value. For example, 7.456 becomes "007.46", which splits into
            // "007" and "46".
            string[] timeParts = (levelProgressionManager.EndTime - levelProgressionManager.StartTime).ToString("000.00").Split('.');
            second.text = timeParts[0];
            milli.text = timeParts[1];
        }
        else if (levelProgressionManager.StartTime != 0)
        {
            string[] timeParts = (Time.time - levelProgressionManager.StartTime).ToString("000.00").Split('.');
            second.text = timeParts[0];
            milli.text = timeParts[1];
        }
    }
}
