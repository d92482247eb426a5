/*
 * Turns single taps into a double-tap event: a tap that comes less than the maximum duration after
 * the recorded tap fires OnDoubleTap, and any other tap becomes the new first tap.
 */
using UnityEngine;

public class DoubleTapGesture : MonoBehaviour
{
	[SerializeField]
	private TapGesture m_TapGesture;
	[SerializeField]
	private float m_MaxDoubleTapDuration = 0.5f;

	public System.Action OnDoubleTap;

	private float m_LastTimeTap = -1f;

	public void Start()
	{
		m_TapGesture.OnTap += OnTap;
	}

	private void OnTap(TapGesture.TapData aData)
	{
		float time = Time.time;
		float deltaTime = time - m_LastTimeTap;

		if (deltaTime < m_MaxDoubleTapDuration)
		{
			if (OnDoubleTap != null)
				OnDoubleTap();

			// Resetting means a third quick tap starts a new pair instead of firing again.
			m_LastTimeTap = -1f;
		}
		else
		{
			m_LastTimeTap = time;
		}
	}
}
