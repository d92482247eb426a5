/*
 * Manages Time.timeScale for the whole game and survives scene loads, with a priority guard on
 * changes. SetTimeScale changes the time scale and physics step together and can schedule a reset.
 * ResetTimeScale restores the values captured in Awake and sets the priority back to None. A
 * caller below the current priority is refused with false, and only one delayed reset is tracked.
 */
using System.Collections;
using UnityEngine;

public class TimeManager : Singleton<TimeManager>
{
    public enum AccessPriority
    {
        None,
        Low,
        Normal,
        High
    }

    private float originalTimeScale;
    private float originalFixedDeltaTime;

    private AccessPriority m_CurrentAccessPriority;
    private Coroutine m_DelayedReset;

    protected override void Awake()
    {
        base.Awake();

        DontDestroyOnLoad(gameObject);

        originalTimeScale = Time.timeScale;
        originalFixedDeltaTime = Time.fixedDeltaTime;
    }

    public bool SetTimeScale(float timeScale, AccessPriority accessPriority = AccessPriority.Normal, float duration = -1f)
    {
        // Asking for the original scale counts as a reset, under the same priority check.
        if (timeScale == originalTimeScale)
        {
            return ResetTimeScale(accessPriority);
        }

        if (accessPriority < m_CurrentAccessPriority) return false;

        // A delayed reset from an earlier scale would end this one early.
        if (m_DelayedReset != null) StopCoroutine(m_DelayedReset);

        Time.timeScale = timeScale;
        // Scale 0.5 gives 0.01. The 0.02 base is fixed here and does not come from the value saved
        // in Awake.
        Time.fixedDeltaTime = 0.02f * timeScale;

        m_CurrentAccessPriority = accessPriority;

        if (duration > 0f)
        {
            // A positive duration schedules a reset at the same priority, and that reset must also
            // pass the check when it fires.
            return ResetTimeScale(accessPriority, duration);
        }
        return true;
    }

    public bool ResetTimeScale(AccessPriority accessPriority = AccessPriority.Normal, float delay = 0f)
    {
        if (accessPriority < m_CurrentAccessPriority) return false;

        if (delay > 0f)
        {
            m_DelayedReset = StartCoroutine(ResetTimeScaleDelayed(accessPriority, delay));
        }
        else
        {
            Time.timeScale = originalTimeScale;
            Time.fixedDeltaTime = originalFixedDeltaTime;
            m_CurrentAccessPriority = AccessPriority.None;
        }

        return true;
    }

    private IEnumerator ResetTimeScaleDelayed(AccessPriority accessPriority, float delay)
    {
        // The wait is in real seconds, so the delay is not stretched by the altered time scale.
        yield return new WaitForSecondsRealtime(delay);
        ResetTimeScale(accessPriority);
    }
}
