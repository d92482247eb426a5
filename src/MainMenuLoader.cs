/*
 * Loads the MainMenu scene asynchronously, starting from the first Update, and fills a bar with
 * the load progress.
 */
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;

public class MainMenuLoader : MonoBehaviour
{
    public Image loadingBar;

    private bool _firstUpdate = true;

    public void Update()
    {
        if (_firstUpdate)
        {
            _firstUpdate = false;
            StartCoroutine(Load());
        }
    }

    private IEnumerator Load()
    {
        var ao = SceneManager.LoadSceneAsync("MainMenu", LoadSceneMode.Single);
        while (!ao.isDone)
        {
            // Async loading reports at most 0.9 until the scene activates, so dividing by 0.9 lets
            // the bar reach full; a progress of 0.45 fills half.
            float progress = Mathf.Clamp01(ao.progress / 0.9f);
            loadingBar.fillAmount = progress;
            yield return null;
        }
    }
}
