/*
 * Static event bus keyed by GameEventId: StartListening creates an id's UnityEvent for its first
 * subscriber and adds the listener, StopListening removes it, and TriggerEvent invokes every
 * listener of that id. The map is static and never cleared, so a listener stays attached until
 * StopListening gets the same delegate.
 */
using System.Collections.Generic;
using UnityEngine.Events;

/// <summary>
/// A static event bus: listeners per event id, raised by TriggerEvent.
/// </summary>
public static class EventManager
{
    private static readonly Dictionary<GameEventId, UnityEvent> s_Events = new Dictionary<GameEventId, UnityEvent>();

    public static void StartListening(GameEventId aEventId, UnityAction aListener)
    {
        UnityEvent gameEvent;
        if (!s_Events.TryGetValue(aEventId, out gameEvent))
        {
            gameEvent = new UnityEvent();
            s_Events.Add(aEventId, gameEvent);
        }
        gameEvent.AddListener(aListener);
    }

    public static void StopListening(GameEventId aEventId, UnityAction aListener)
    {
        UnityEvent gameEvent;
        if (s_Events.TryGetValue(aEventId, out gameEvent))
        {
            gameEvent.RemoveListener(aListener);
        }
    }

    public static void TriggerEvent(GameEventId aEventId)
    {
        UnityEvent gameEvent;
        if (s_Events.TryGetValue(aEventId, out gameEvent))
        {
            // An id that never had a listener is skipped silently.
            gameEvent.Invoke();
        }
    }
}
