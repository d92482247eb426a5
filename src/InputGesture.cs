/*
 * A base for gestures limited to a rectangle of the screen. The inspector's viewport rect is
 * converted to pixels once in Start, and IsPositionWithinTouchArea tests a position against that
 * rect with its edges included. Subclasses that override Start must call base.Start for the area
 * to be set.
 */
using UnityEngine;

public abstract class InputGesture : MonoBehaviour
{
	[SerializeField]
	private Camera m_Camera;

	[SerializeField]
	protected bool m_BypassUi;
	public bool BypassUi
	{
		get { return m_BypassUi; }
		set { m_BypassUi = value; }
	}

	[Header("Touch activation area")]
	[SerializeField]
	private Vector2 m_ViewportPosition = Vector2.zero;
	[SerializeField]
	private Vector2 m_ViewportSize = Vector2.one;

	private Vector2 m_TouchAreaScreenPosition;
	private Vector2 m_TouchAreaScreenSize;

	public virtual void Start()
	{
		if (m_Camera == null)
		{
			m_Camera = Camera.main;
		}

		// Convert viewport rect to screen rect

		m_TouchAreaScreenPosition = m_Camera.ViewportToScreenPoint(m_ViewportPosition);
		// The size goes through the same point conversion. With a full-screen camera, a size of
		// (0.5, 1) on a 1920x1080 screen gives 960x1080.
		m_TouchAreaScreenSize = m_Camera.ViewportToScreenPoint(m_ViewportSize);
	}

	public bool IsPositionWithinTouchArea(Vector3 touchPosition)
	{
		if (touchPosition.x < m_TouchAreaScreenPosition.x
		 || touchPosition.y < m_TouchAreaScreenPosition.y
		 || touchPosition.x > m_TouchAreaScreenPosition.x + m_TouchAreaScreenSize.x
		 || touchPosition.y > m_TouchAreaScreenPosition.y + m_TouchAreaScreenSize.y)
			return false;

		return true;
	}
}
