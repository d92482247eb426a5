/*
 * While enabled, plays a random one-shot Spine animation every 3 seconds and returns to the
 * looping run animation after a fixed delay.
 */
using System.Collections;
using UnityEngine;

public class StatsPanelUiGolemDisplayer : MonoBehaviour
{
    [SerializeField]
    private Spine.Unity.SkeletonGraphic m_SkeletonGraphic;


    private void OnEnable()
    {
        // The method is invoked by name, so renaming DoRandomAnim means changing this string and
        // the one in OnDisable too.
        InvokeRepeating("DoRandomAnim", 3f, 3f);
    }

    private void OnDisable()
    {
        CancelInvoke("DoRandomAnim");
    }

    private void DoRandomAnim()
    {
        // Range(0, 100) yields 0 to 99: 30% roll, 10% uppercut, 20% grab, and the remaining 40%
        // keeps the current animation.
        var randomValue = Random.Range(0, 100);
        if (randomValue < 30)
        {
            m_SkeletonGraphic.SetStateAnimation("roll", false);
            StartCoroutine(ResumeRunningDelayed(1.167f));
        }
        else if (randomValue < 40 && randomValue >= 30)
        {
            m_SkeletonGraphic.SetStateAnimation("3rd uppercut", false);
            StartCoroutine(ResumeRunningDelayed(1.167f));
        }
        else if (randomValue < 60 && randomValue >= 40)
        {
            m_SkeletonGraphic.SetStateAnimation("grab", false);
            StartCoroutine(ResumeRunningDelayed(1.333f));
        }
    }

    private IEnumerator ResumeRunningDelayed(float aDelay)
    {
        yield return new WaitForSeconds(aDelay);
        m_SkeletonGraphic.SetStateAnimation("run", true);
    }
}
