using System.Collections;
using UnityEngine;

/// <summary>
/// Turns on its reinforcement zones one after another, m_Delay seconds apart, from Start on.
/// </summary>
public class TriggerZoneManager : MonoBehaviour
{
    /// <summary>
    /// Inactive zones, activated in order.
    /// </summary>
    [SerializeField]
    private GameObject[] m_Zones = new GameObject[0];

    [SerializeField]
    private float m_Delay = 10f;

    public bool Started { get; private set; }

    /// <summary>
    /// Length in seconds of the current wait for the next zone; -1 once none is left.
    /// </summary>
    public float NextTriggerActivationTime { get; private set; }

    /// <summary>
    /// Time.time when the current wait began.
    /// </summary>
    public float LastSetNextTriggerActivationTime { get; private set; }

    private void Start()
    {
        StartCoroutine(ActivateZones());
    }

    private IEnumerator ActivateZones()
    {
        Started = true;
        for (int i = 0; i < m_Zones.Length; i++)
        {
            SetNextTrigger(m_Delay);
            yield return new WaitForSeconds(m_Delay);
            m_Zones[i].SetActive(true);
        }
        SetNextTrigger(-1f);
    }

    private void SetNextTrigger(float wait)
    {
        NextTriggerActivationTime = wait;
        LastSetNextTriggerActivationTime = Time.time;
    }
}
