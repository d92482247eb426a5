using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Forwards its collider's trigger events to registered listeners, so a script on another object
/// can react to this collider.
/// </summary>
public class ColliderNotifier : MonoBehaviour
{
    public interface ITriggerListener
    {
        void OnTriggerEnter(Collider other);
        void OnTriggerExit(Collider other);
    }

    private readonly List<ITriggerListener> m_Listeners = new List<ITriggerListener>();

    public void RegisterTriggerListener(ITriggerListener listener)
    {
        if (!m_Listeners.Contains(listener))
        {
            m_Listeners.Add(listener);
        }
    }

    public void UnregisterTriggerListener(ITriggerListener listener)
    {
        m_Listeners.Remove(listener);
    }

    // Copies the list, so a listener may unregister while being notified.
    private void OnTriggerEnter(Collider other)
    {
        foreach (ITriggerListener listener in m_Listeners.ToArray())
        {
            listener.OnTriggerEnter(other);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        foreach (ITriggerListener listener in m_Listeners.ToArray())
        {
            listener.OnTriggerExit(other);
        }
    }
}
