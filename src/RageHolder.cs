using UnityEngine;

/// <summary>
/// The golem's rage meter, from 0 to maxRage.
/// </summary>
public class RageHolder : MonoBehaviour
{
    public float maxRage = 100f;
    public FloatEvent onRageChanged = new FloatEvent();

    private float m_RageAmount;

    public float RageAmount
    {
        get { return m_RageAmount; }
    }

    /// <summary>
    /// Adds (or, when negative, spends) rage, clamped to 0..maxRage; raises onRageChanged on change.
    /// </summary>
    public void AddRage(float amount)
    {
        float previous = m_RageAmount;
        m_RageAmount = Mathf.Clamp(m_RageAmount + amount, 0f, maxRage);
        if (m_RageAmount != previous)
        {
            onRageChanged.Invoke(m_RageAmount);
        }
    }
}
