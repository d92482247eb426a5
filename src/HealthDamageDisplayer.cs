/*
 * Shows damage from Health.onDamaged on a text mesh, summing hits within `accumulateDuration` of
 * the first hit, and triggers Damaged each time.
 */
using UnityEngine;

public class HealthDamageDisplayer : MonoBehaviour
{
	public Animator animator;
	public TextMesh textMesh;
	public Health health;

	private float totalAmount;
	private float accumulationTimer;

	[Header("Config")]
	public float accumulateDuration = 1f;

	private void Start ()
	{
		health.onDamaged.AddListener(OnDamaged);
	}

	private void Update ()
	{
		if (accumulationTimer > 0) {
			accumulationTimer -= Time.deltaTime;
		}
	}

	private void OnDamaged (float amount)
	{
		if (accumulationTimer > 0) {
			totalAmount += amount;
		} else {
			// The window opens on the first hit and is not extended by later hits.
			totalAmount = amount;
			accumulationTimer = accumulateDuration;
		}

		// Amounts arrive negative; -3 and -4.5 sum to -7.5, shown as -7.
		textMesh.text = Mathf.CeilToInt(totalAmount).ToString();
		animator.SetTrigger("Damaged");
	}
}
