/*
 * Moves this object to follow a swipe and drives a particle effect with it. Awake subscribes to
 * the gesture's begin, moved and end events. Begin places the object and starts the effect, moved
 * keeps placing it, and end stops the effect.
 */
using UnityEngine;

public class FxOnSwipe : MonoBehaviour
{
	#region Inspector
	[SerializeField]
	private Camera m_Camera;
	[SerializeField]
	private SwipeGesture m_SwipeGesture;
	[SerializeField]
	private ParticleSystem m_Fx;
	#endregion

	private Transform m_CacheTransform;

	#region Unity methods
	private void Awake()
	{
		m_CacheTransform = transform;

		m_SwipeGesture.OnSwipeBegin += OnSwipeBegin;
		m_SwipeGesture.OnSwipeMoved += OnSwipeMoved;
		m_SwipeGesture.OnSwipeEnd += OnSwipeEnd;
	}
	#endregion

	private void OnSwipeEnd(SwipeGesture.SwipeData swipeData)
	{
		m_Fx.Stop();
	}

	private void OnSwipeBegin(SwipeGesture.SwipeData swipeData)
	{
		SetPosition(swipeData.Position);

		m_Fx.Play();
	}

	private void OnSwipeMoved(SwipeGesture.SwipeData swipeData)
	{
		SetPosition(swipeData.Position);
	}

	private void SetPosition(Vector3 position)
	{
		Vector3 fxPosition = m_Camera.ScreenToWorldPoint(position);
		// Flattening z puts the effect on the z = 0 plane, whatever depth ScreenToWorldPoint
		// produced from the screen point.
		fxPosition.z = 0f;
		
		m_CacheTransform.position = fxPosition;
	}
}
