using UnityEngine;

/// <summary>
/// Plays a sound when rage reaches its maximum.
/// </summary>
public class FullRageSound : MonoBehaviour {
	
	public RageHolder rageHolder;
	public AudioSource audioSource;

	private float _lastValue = 0;
	
	public void Awake()
	{
		rageHolder.onRageChanged.AddListener(OnRageChanged);
	}
	
	private void OnRageChanged(float newValue)
	{
		// This compares the previous value with the literal 100, not with maxRage, so the sound
		// only repeats correctly when maxRage is 100.
		if (rageHolder.maxRage == newValue && _lastValue != 100)
		{
			audioSource.Play();
		}
		_lastValue = newValue;
	}
}
