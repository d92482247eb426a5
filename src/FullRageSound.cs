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
		// Plays once on reaching maxRage, not again while rage stays there.
		if (rageHolder.maxRage == newValue && _lastValue != rageHolder.maxRage)
		{
			audioSource.Play();
		}
		_lastValue = newValue;
	}
}
