/*
 * Marks a boost area and the seconds its boost outlasts leaving.
 */
using UnityEngine;

public class MageSoinBoostArea : MonoBehaviour {

	public float additionalDuration = 2f;
}
