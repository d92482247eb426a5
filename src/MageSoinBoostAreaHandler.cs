/*
 * Receives trigger contacts through a ColliderNotifier and tracks every touching object that has a
 * MageSoinBoostArea. The first such area applies the boost: agent acceleration, a scaled move
 * speed, a fixed attack reload, and extra behavior tree variables set or scaled, with their old
 * values saved. When the last area leaves, is deactivated or is destroyed, the saved values are
 * restored. The restore waits for that area's `additionalDuration` when it is positive and this
 * object is active, and happens only if no area has returned by then.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

public class MageSoinBoostAreaHandler : MonoBehaviour, ColliderNotifier.ITriggerListener {

	public NavMeshAgent navMeshAgent;
	/// <summary>
	/// Used as a multiplier: 1.5 turns a move speed of 4 into 6.
	/// </summary>
	public float speedIncreasePerc = 1.5f;
	public float newAcceleration = 30f;
	public string speedVariableName = "moveSpeed";
	public string attackReloadVariableName = "attackReloadTime";
	public float newAttackReloadTime;
	public BehaviorTree behaviorTree;
	public GameObject effectObj;
	public ColliderNotifier colliderNotifier;
	public List<BoostValue> otherBoostValues = new List<BoostValue>();
	public List<BoostFactor> otherBoostFactors = new List<BoostFactor>();
	/// <summary>
	/// Filled by ActivateBoost with original values, replayed and emptied by DisableBoost.
	/// </summary>
	private List<BoostValue> oldValues = new List<BoostValue>();

	[System.Serializable]
	public struct BoostValue{
		public string variableName;
		public float newValue;
		public BoostValue(string name, float value) {
			variableName = name;
			newValue = value;
		}

	}
	[System.Serializable]
	public struct BoostFactor{
		public string variableName;
		public float factor;
	}
	
	private float oldSpeed;
	private float oldAttackReloadTime;
	private float oldAcceleration;

	/// <summary>
	/// Distinct area objects in contact; the boost lasts while this list is non-empty.
	/// </summary>
	private List<GameObject> boostSources = new List<GameObject>();
	/// <summary>
	/// Prevents a second activation, which would save already boosted values as the originals.
	/// </summary>
	private bool boostActive;

	void Awake()
	{
		if (colliderNotifier != null) {
			colliderNotifier.RegisterTriggerListener(this);
		}
	}

	void OnDestroy()
	{
		if (colliderNotifier != null) {
			colliderNotifier.UnregisterTriggerListener(this);
		}
	}

	void OnEnable()
	{
		// Areas entered while this object was inactive are tracked but not applied, so the boost
		// is applied on enable.
		if (boostSources.Count > 0 && !boostActive) {
			ActivateBoost( );
		}
	}

	public void OnTriggerEnter(Collider other)
	{
		GameObject boostSource = other.gameObject;
		var mageSoinBoostArea = boostSource.GetComponent<MageSoinBoostArea>();
		if (mageSoinBoostArea != null && !boostSources.Contains(boostSource)) {
			// The count is checked before the area is added, so only the first area activates the
			// boost.
			if (gameObject.activeInHierarchy && boostSources.Count == 0  && !boostActive) {
				ActivateBoost( );
			}
			boostSources.Add(boostSource);
		}
	}

	private void ActivateBoost()
	{
		oldAcceleration = navMeshAgent.acceleration;
		navMeshAgent.acceleration = newAcceleration;

		// A null variable skips that step and leaves its saved value unused.
		SharedFloat speedVariable = (SharedFloat)behaviorTree.GetVariable(speedVariableName);
		if (speedVariable != null) {
			oldSpeed = speedVariable.Value;
			speedVariable.Value = oldSpeed * speedIncreasePerc;
		}

		SharedFloat attackReload = (SharedFloat)behaviorTree.GetVariable(attackReloadVariableName);
		if (attackReload != null) {
			oldAttackReloadTime = attackReload.Value;
			attackReload.Value = newAttackReloadTime;
		}

		for (int i = 0;  i < otherBoostValues.Count; i++)
		{
			SharedFloat value = (SharedFloat)behaviorTree.GetVariable(otherBoostValues[i].variableName);
			if (value != null)
			{
				// The original is recorded before being overwritten so DisableBoost can put it
				// back.
				oldValues.Add(new BoostValue(otherBoostValues[i].variableName, value.Value));
				value.Value = otherBoostValues[i].newValue;
			}
		}

		for (int i = 0;  i < otherBoostFactors.Count; i++)
		{
			SharedFloat value = (SharedFloat)behaviorTree.GetVariable(otherBoostFactors[i].variableName);
			if (value != null)
			{
				oldValues.Add(new BoostValue(otherBoostFactors[i].variableName, value.Value));
				// Factors scale the current value, 2 times 0.5 giving 1, but the restore writes
				// the saved original back instead of dividing.
				value.Value = value.Value * otherBoostFactors[i].factor;
			}
		}
		effectObj.SetActive(true);
		boostActive = true;
	}

	private void DisableBoost()
	{
		navMeshAgent.acceleration = oldAcceleration;

		SharedFloat speedVariable = (SharedFloat)behaviorTree.GetVariable(speedVariableName);
		if (speedVariable != null) {
			speedVariable.Value = oldSpeed;
		}

		SharedFloat attackReload = (SharedFloat)behaviorTree.GetVariable(attackReloadVariableName);
		if (attackReload != null) {
			attackReload.Value = oldAttackReloadTime;
		}

		for (int i = 0;  i < oldValues.Count; i++)
		{
			SharedFloat value = (SharedFloat)behaviorTree.GetVariable(oldValues[i].variableName);
			if (value != null)
			{
				value.Value = oldValues[i].newValue;
			}
		}
		oldValues.Clear();
		effectObj.SetActive(false);
		boostActive = false;
	}

	private IEnumerator DisableBoostDelayed(MageSoinBoostArea boostArea)
	{
		yield return new WaitForSeconds(boostArea.additionalDuration);
		// If an area was entered during the wait, the list is non-empty and the boost stays.
		if (boostSources.Count == 0 && boostActive) {
			DisableBoost();
		}
	}

	void Update()
	{
		for(int i = boostSources.Count - 1; i >= 0; i--)
		{
			// Areas deactivated or destroyed while touching never fire a trigger exit, so they are
			// removed here.
			if (boostSources[i] == null || !boostSources[i].activeSelf)
			{
				RemoveBoostSource(boostSources[i]);
			}
		}
	}

	/// <summary>
	/// Removes the boost source and restore the original values if needed
	/// but only after the additional time set in MageSoinBoostArea pass.
	/// </summary>
	private void RemoveBoostSource(GameObject boostSource)
	{
		boostSources.Remove(boostSource);
		if (boostSources.Count == 0) {
			// A destroyed area has no duration left to wait for.
			var mageSoinBoostArea = boostSource != null ? boostSource.GetComponent<MageSoinBoostArea>() : null;
			// A live source without the area component logs and returns without restoring.
			if (boostSource != null && mageSoinBoostArea == null)
			{
				Debug.Log("BoostArea not found");
				return;
			}
			// A coroutine cannot start while inactive, so the restore happens at once instead, and
			// only if the boost was applied.
			if (mageSoinBoostArea != null && mageSoinBoostArea.additionalDuration > 0 && gameObject.activeInHierarchy) {
				StartCoroutine(DisableBoostDelayed(mageSoinBoostArea));
			} else if (boostActive) {
				DisableBoost();
			}
		}
	}

	public void OnTriggerExit(Collider other)
	{
		GameObject boostSource = other.gameObject;
		// Exits from objects never tracked, such as non-area colliders, are ignored.
		if (boostSources.Contains(boostSource)) {
			RemoveBoostSource(boostSource);
		}
	}
}
