/*
 * Drives a loading screen: Setup shows a randomly picked screen prefab and the loading bar and
 * wires the start button, UpdateProgress moves the cursor, ShowStartButton swaps the bar for the
 * button, and Hide destroys the picked screen and hides everything.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TransitionScreen : MonoBehaviour
{
    [Header("Setup")]
    public GameObject loadingBar;
    public RectTransform loadingBarContainer;
    public Image loadingCursor;
    public Button startButton;

    public GameObject loadingScreenContainer;
    public List<GameObject> screens;
    public List<GameObject> trialScreens;

    private GameObject _activeGO;

    public void Setup(Action startLevel, bool isTrial=false)
    {
        GameObject currentScreen = null;
        if (isTrial)
        {
            // Random.Range with ints excludes the upper bound, so any index can be picked; the
            // list must not be empty.
            currentScreen = trialScreens[UnityEngine.Random.Range(0, trialScreens.Count)];
        }
        else
        {
            currentScreen = screens[UnityEngine.Random.Range(0, screens.Count)];
        }

        _activeGO = Instantiate(currentScreen, loadingScreenContainer.transform, false);

        loadingBar.SetActive(true);

        startButton.onClick.AddListener(() => {
            startLevel();
        });
    }

    public void Hide()
    {
        Destroy(_activeGO);
        gameObject.SetActive(false);
        startButton.gameObject.SetActive(false);
    }

    public void ShowStartButton()
    {
        loadingBar.SetActive(false);
        startButton.gameObject.SetActive(true);
    }

    public void UpdateProgress(float progress)
    {
        // Progress from 0 to 1 maps across the container width: with a width of 600, a progress of
        // 0.5 places the cursor at x = 300.
        loadingCursor.rectTransform.anchoredPosition = new Vector2(loadingBarContainer.rect.width * progress, 0);
    }    
}
