/*
 * Rating opens the store page, disables this popup for later and saves; going back only closes the
 * popup and continues the victory flow.
 */
using UnityEngine;

public class RateUsPopup : MonoBehaviour
{
    public void OnRateButton()
    {
        Application.OpenURL("market://details?id=com.example.game");
        DataManager.SetRateUsPopupDisabled(true);
        DataManager.Save();
        gameObject.SetActive(false);
    }

    public void OnBackButton()
    {
        gameObject.SetActive(false);
        MainMenu.LevelManager.Instance.ExecuteContinueVictory();
    }
}
