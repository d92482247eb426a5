/*
 * Plays a list of animators one after another after an initial delay, activating each for the
 * reference clip's length in real time, then raises OnEnd. With blockTime set, it freezes time,
 * hides the pause button and blocks animator reset for the whole sequence.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class a321GO : MonoBehaviour
{

    public UnityEvent OnEnd;
    public Animator[] animators;
    public AnimationClip refenceAnimation;
    [SerializeField] private float m_InitialDelay;
    public bool blockTime;
    public CharacterControlAnimatorSettings characterControlAnimatorSettings;
    public GameObject pauseButton;


    public void Start()
    {
        StartCoutdown();
    }

    public void StartCoutdown()
    {
        StartCoroutine(Go());
    }

    private IEnumerator Go()
    {
        yield return new WaitForEndOfFrame();
        if (blockTime)
        {
            pauseButton.gameObject.SetActive(false);
            characterControlAnimatorSettings.resetBlocked = true;
            Time.timeScale = 0;
        }
        // Real-time waits keep the sequence moving while Time.timeScale is 0.
        yield return new WaitForSecondsRealtime(m_InitialDelay);
        foreach (var animator in animators)
        {
            animator.gameObject.SetActive(true);
            // Three animators with a 1-second clip and a 0.5-second initial delay take 3.5 real
            // seconds before OnEnd.
            yield return new WaitForSecondsRealtime(refenceAnimation.length);
            animator.gameObject.SetActive(false);
        }

        if (blockTime)
        {
            pauseButton.gameObject.SetActive(true);
            Time.timeScale = 1;
            characterControlAnimatorSettings.resetBlocked = false;
        }

        OnEnd.Invoke();
    }
}
