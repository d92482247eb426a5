/*
 * A game-over panel that shows how far the run got. Show stores the target, resets the bars and
 * activates the panel, so it must come before StartMoving. StartMoving then animates the progress
 * slider and fill image toward the stored progress at speed units per second. On arrival, it
 * places the death slider and shows its handle at that point.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class GameOverPanel : MonoBehaviour
{
    public MainMenu.LevelManager levelManager;
    public Slider progressSlider;
    public Slider deathSlider;
    public Image deathHandle;
    public Image interieur;
    public float speed;

    private float _progress;

    public void Show(float progress)
    {
        levelManager.OnResumeGame();
        _progress = progress;
        progressSlider.value = 0;
        interieur.fillAmount = 0;
        deathHandle.gameObject.SetActive(false);
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void StartMoving()
    {
        StartCoroutine(Move());
    }

    private IEnumerator Move()
    {
        // Exact equality is enough to end the loop because MoveTowards returns the target itself
        // on the final step.
        while (progressSlider.value != _progress)
        {
            float newValue = MoveTowards(progressSlider.value, _progress, speed * Time.deltaTime);
            progressSlider.value = newValue;
            interieur.fillAmount = newValue;
            yield return null;
        }

        deathSlider.value = progressSlider.value;
        deathHandle.gameObject.SetActive(true);
    }

    /// <summary>
    /// <para>Moves a value current towards target.</para>
    /// </summary>
    /// <param name="current">The current value.</param>
    /// <param name="target">The value to move towards.</param>
    /// <param name="maxDistanceDelta">The maximum change that should be applied to the value.</param>
    private float MoveTowards(float current, float target, float maxDistanceDelta)
    {
        float difference = target - current;
        float distance = Mathf.Abs(difference);
        if (distance <= maxDistanceDelta || distance == 0f)
        {
            return target;
        }
        // difference / distance is the sign, ±1. For example, current 0.2, target 0.7 and step 0.1
        // give 0.3.
        return current + difference / distance * maxDistanceDelta;
    }
}
