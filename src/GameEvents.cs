/*
 * Global pause and resume events held in static UnityEvents, reachable by any code without an
 * instance.
 */
using UnityEngine;
using UnityEngine.Events;

public class GameEvents : MonoBehaviour
{
	public static UnityEvent onGamePaused = new UnityEvent();
	public static UnityEvent onGameResumed = new UnityEvent();
}
