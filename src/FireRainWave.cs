using UnityEngine;

/// <summary>
/// Timing settings for one wave of the fire rain.
/// </summary>
public class FireRainWave : MonoBehaviour
{
	/// <summary>
	/// Time between each fireball creation
	/// </summary>
	public float nextFireballDelay = 0.1f;

	/// <summary>
	/// Time between each wave. This is not used for the last wave.
	/// </summary>
	[Space(10f)]
	public float nextWaveDelay = 1f;
}
