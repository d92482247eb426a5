/*
 * Plays the sound when the health ratio falls below 0.4 from at or above it, once per crossing.
 */
using UnityEngine;

public class LowLifeSound: MonoBehaviour {
	public Health health;
	public AudioSource audioSource;

	private float _lastValue = 1;

	public void Awake()
	{
		health.onHealthChanged.AddListener(OnHealthChanged);
	}
	
	private void OnHealthChanged(float newValue)
	{
		if (newValue < 0.4f && _lastValue >= 0.4f)
		{
			audioSource.Play();
		}

		_lastValue = newValue;
	}
}
