/*
 * Plays the particles when rage rises into a higher `ragePerItem` step.
 */
using UnityEngine;

public class GolemRageFX : MonoBehaviour {
	
	public RageHolder rageHolder;
	public ParticleSystem particles;

	public float ragePerItem;

	private int _last;

	public void Awake()
	{
		rageHolder.onRageChanged.AddListener(OnRageChanged);
		// Starting at the step for 100, the first change never plays; a later rise does.
		_last =  Mathf.FloorToInt(100 / ragePerItem);
	}

	

	private void OnRageChanged(float rage)
	{

		
		int placeOnRageToPlay = Mathf.FloorToInt(rage / ragePerItem);
		if (placeOnRageToPlay > _last) {

			particles.Play();
		}
		_last = placeOnRageToPlay;
	}
}
