/*
 * Returns its own object to the pool `duration` seconds after each enable when `autoClean` is set;
 * CleanDelayed can also start the timer directly.
 */
using System.Collections;
using UnityEngine;

public class Effect : MonoBehaviour {
	public bool autoClean = true;
	public float duration = 1;

	private void OnEnable() {
		if (autoClean) {
			CleanDelayed(duration);
		}
	}

	public void CleanDelayed(float duration) {
		StartCoroutine(CleanDelayedCo(duration));
	}

	private IEnumerator CleanDelayedCo(float duration) {
		yield return new WaitForSeconds(duration);
		Pools.Send(gameObject, true);
	}
}
