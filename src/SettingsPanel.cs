/*
 * Opens and closes the settings panel object; its rate button opens the store page without
 * touching the rate-us popup setting.
 */
using UnityEngine;

public class SettingsPanel : MonoBehaviour
{
    public GameObject settingsPanel;

    public void ShowSettingsPanel()
    {
        settingsPanel.SetActive(true);
    }

    public void OnRateButton()
    {
        Application.OpenURL("market://details?id=com.example.game");
    }

    public void OnBackButton()
    {
        settingsPanel.SetActive(false);
    }
}
