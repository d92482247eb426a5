/*
 * Each LateUpdate puts this object at the target's position plus offset; with no target at Awake,
 * the component disables itself.
 */
using UnityEngine;

public class FollowTransform : MonoBehaviour {
	//Public members
	[SerializeField]
	public Transform targetTransform;
	public Vector3 offset;

	//Private members
	private Transform cacheTransform;

	void Awake()
	{
		if (targetTransform == null) {
			enabled = false;
		}

		cacheTransform = transform;
	}

	void LateUpdate()
	{
		cacheTransform.position = targetTransform.position + offset;
	}
}
