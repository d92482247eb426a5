/*
 * Keeps a particle effect running at real-time speed whatever the time scale.
 */
using UnityEngine;

public class FxUnscaledPlaybackSpeed : MonoBehaviour
{
	#region Inspector
	[SerializeField]
	private ParticleSystem m_FX;
	#endregion

	#region Unity methods
	private void Update()
	{
		// Below 0.01 the division would give a huge speed, so the effect is stepped by hand with
		// unscaled time instead. At 0.5 the playback speed becomes 2.
		if (Time.timeScale < 0.01f)
		{
			m_FX.Simulate(Time.unscaledDeltaTime, true, false);
		}
		else
		{
			m_FX.playbackSpeed = 1f / Time.timeScale;
		}
	}
	#endregion
}
