/*
 * Makes the Button on the same object open the pause panel through the level manager, and does
 * nothing when no level manager instance exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class PauseButton : MonoBehaviour
{
    public void Awake()
    {
        GetComponent<Button>().onClick.AddListener(OnButtonClicked);
    }

    #region Event handlers
    void OnButtonClicked()
    {
        if (MainMenu.LevelManager.Instance != null)
        {
            MainMenu.LevelManager.Instance.ShowPausePanel();
        }
    }
    #endregion
}
