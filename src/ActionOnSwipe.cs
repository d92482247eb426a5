/*
 * Listens to a swipe gesture's move and end events and, once the swipe covers the required
 * distance in inches on each axis, consumes it and calls a hook that subclasses override.
 */
using UnityEngine;

public class ActionOnSwipe : MonoBehaviour
{
	[SerializeField]
	private SwipeGesture m_SwipeGesture;

	[Header("Swipe Gesture config")]
	[SerializeField]
	private Vector2 m_RequiredDeltaInches;

	public void Awake()
	{
		m_SwipeGesture.OnSwipeMoved += OnSwipeUpdate;
		m_SwipeGesture.OnSwipeEnd += OnSwipeUpdate;
	}

	// The gesture may outlive this component.
	public void OnDestroy()
	{
		m_SwipeGesture.OnSwipeMoved -= OnSwipeUpdate;
		m_SwipeGesture.OnSwipeEnd -= OnSwipeUpdate;
	}

	private void OnSwipeUpdate(SwipeGesture.SwipeData swipeData)
	{
		// While the game is paused (time scale zero), swipes are ignored.
		if (Time.timeScale == 0)
			return;

		if (m_SwipeGesture.IsSwipeValid(m_RequiredDeltaInches.x, m_RequiredDeltaInches.y))
		{
			m_SwipeGesture.Consume();
			OnSwipeConsumed();
		}
	}

	protected virtual void OnSwipeConsumed() { }
}
