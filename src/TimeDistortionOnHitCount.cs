/*
 * Slows time for a short while when an attack's hit count reaches exactly hitCount.
 */
using UnityEngine;

public class TimeDistortionOnHitCount : MonoBehaviour 
{
	public Attack attack;
	public int hitCount = 2;

	[Range(0f, 1f)]
	public float distortionValue = 0.5f;
	public float distortionDuration = 0.5f;

	private void Awake () 
	{
		attack.onHitCountChanged.AddListener (OnHitCountChanged);
	}

	private void OnHitCountChanged ()
	{
		if (attack.HitCount == hitCount)
		{
			// The scale is 1 minus distortionValue, kept at least 0.1 and rounded to 0.1 steps:
			// 0.5 gives 0.5, 0.95 gives 0.1.
			float roundedTimeScale = MathUtils.Round( Mathf.Max(1 - distortionValue, 0.1f), 0.1f);
			TimeManager.instance.SetTimeScale (roundedTimeScale, TimeManager.AccessPriority.High, distortionDuration);
		}
	}
}
