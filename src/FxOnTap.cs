/*
 * Places a particle effect at the world point under each tap and replays it from the start, but
 * ignores taps while time scale is 0.
 */
using UnityEngine;

public class FxOnTap : MonoBehaviour
{
	#region Inspector
	[SerializeField]
	private Camera m_Camera;
	[SerializeField]
	private TapGesture m_TapGesture;
	[SerializeField]
	private ParticleSystem m_Fx;
	#endregion

	private Transform m_CacheTransform;

	#region Unity methods
	private void Awake()
	{
		m_CacheTransform = transform;

		m_TapGesture.OnTap += OnTap;
	}
	#endregion

	private void OnTap(TapGesture.TapData tapData)
	{
		if (Time.timeScale == 0f)
		{
			return;
		}
	
		SetPosition(tapData.Position);

		// Clear removes particles still alive from an earlier tap before the replay.
		m_Fx.Clear();
		m_Fx.Play();
	}

	private void SetPosition(Vector3 position)
	{
		m_CacheTransform.position = m_Camera.ScreenToWorldPoint(position);
	}
}
