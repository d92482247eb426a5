using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Creates falling fireballs in waves.
/// </summary>
public partial class FireRain : MonoBehaviour
{
	/// <summary>
	/// Radius of the area the rain covers.
	/// </summary>
	public float areaOfEffect = 3f;

	/// <summary>
	/// Prefab of a weapon containing an installed FireBall script.
	/// </summary>
	[Space(10f)]
	public GameObject fireballPrefab;

	/// <summary>
	/// Transform of the starting point for fireballs.
	/// </summary>
	public Transform startFallTransform;

	/// <summary>
	/// Target to look at
	/// </summary>
	public Transform lookAtTargetDirection;

	/// <summary>
	/// The fall speed of fireballs.
	/// </summary>
	public float fireballFallSpeed = 2f;

    public ParticleSystemPlayer fireballDestroyFXPlayer;

    public Vector3 fireballDestroyFXOffset = new Vector3(0f,0f,0f);

    public float fireballMaxDistanceNavMesh = 0.2f;

    [Space(10f)]
	/// <summary>
	/// Array of waves. Each wave spawns fireballs periodically.
	/// </summary>
	public FireRainWave[] waves = new FireRainWave[0];

	/// <summary>
	/// Fireballs that are falling
	/// </summary>
	private List<Transform> fireballsFalling = new List<Transform>();

    public Effect sparkEffect;

    public Vector3 sparkEffectOffset;

    private Pool sparkEffectPool;

    public bool IsPlaying { get { return fireRainCoroutine != null; } }

	/// <summary>
	/// Coroutine of the action.
	/// </summary>
	private Coroutine fireRainCoroutine;

	/// <summary>
	/// The pool of fireballs.
	/// </summary>
	private Pool fireballPool;

	/// <summary>
	/// Property for performance.
	/// </summary>
	private Transform cacheTransform;

    private bool firing;

	/// <summary>
	/// Pools are fetched here, so fireballPrefab and sparkEffect must be assigned before Awake.
	/// </summary>
	private void Awake ()
	{
		cacheTransform = transform;
		fireballPool = Pools.GetPool(fireballPrefab, true);
        sparkEffectPool = Pools.GetPool(sparkEffect.gameObject, true);
    }

    private void OnEnable()
    {
        StartFireRain();
    }

	/// <summary>
	/// Moves fireballs and destroys the ones out of range
	/// </summary>
	private void Update ()
	{
		float distancePerSecond = fireballFallSpeed * Time.deltaTime;
		// Iterates backwards so RemoveAt does not skip the next fireball.
		for (int i = fireballsFalling.Count - 1; i >= 0; i--) {
			Transform fireball = fireballsFalling[i];
            // A fireball is done once it reaches this object's height; it plays impact effects and
            // goes back to the pool.
            if (fireball.position.y <= cacheTransform.position.y)
            {
                PlayDestroyFireballFX(fireball);
                fireballsFalling.RemoveAt(i);
                fireballPool.PutObject(fireball.gameObject);
			} else {
				Vector3 position = fireball.position;
                // The fall is clamped at this object's height, so the next frame ends it.
                position.y = Mathf.Max(fireball.position.y - distancePerSecond, cacheTransform.position.y);
				fireball.position = position;
			}
		}
        // Once firing has stopped and nothing is falling, a pooled rain sends itself back to the
        // pool.
        if (!firing && fireballsFalling.Count == 0)
        {
            Pooled pooled = GetComponent<Pooled>();
            if (pooled != null)
            {
                pooled.SendBackToPool();
            }
        }
    }

	public void StartFireRain ()
	{
		// Ignores repeat calls while a run is active, so only one coroutine ever drives the rain.
		if (fireRainCoroutine == null) {
			fireRainCoroutine = StartCoroutine(StartFireRainCoroutine());
		}
	}

    //Delete all falling fireball projectiles and stop the coroutine if active
	public void Interrupt ()
	{
		if (fireRainCoroutine != null) {
			StopCoroutine(fireRainCoroutine);
			fireRainCoroutine = null;
            // firing is reset so Update can return the rain to its pool once the list is empty.
            firing = false;
            ClearFallingFireballs();
        }
	}

    private void ClearFallingFireballs(){

        for (int i = fireballsFalling.Count - 1; i >= 0; i--)
        {
            if (fireballsFalling[i] != null)
            {
                // Only fireballs already at ground level get the impact effect; those still in the
                // air vanish without one.
                if (fireballsFalling[i].position.y <= cacheTransform.position.y)
                {
                    PlayDestroyFireballFX(fireballsFalling[i]);
                }
                fireballPool.PutObject(fireballsFalling[i].gameObject);
                fireballsFalling.RemoveAt(i);
            }
        }
        // Also drops null entries that the loop skipped.
        fireballsFalling.Clear();
    }

    private void PlayDestroyFireballFX(Transform fireball)
    {
        Vector3 position = fireball.position + fireballDestroyFXOffset;
        fireballDestroyFXPlayer.Play(position);
        position = fireball.position + sparkEffectOffset;
        GameObject go = sparkEffectPool.GetObject();
        go.transform.position = position;
    }

    //Set the fire rain to look at the target
    public void LookAtTarget(GameObject target) {
        if (cacheTransform == null) {
            cacheTransform = transform;
        }

        // Both directions point from the reference toward this object, so comparing them gives the
        // turn needed.
        Vector3 cacheForward = (cacheTransform.position - lookAtTargetDirection.position).normalized;
        Vector3 directionToTarget = (cacheTransform.position - target.transform.position).normalized;

        cacheForward.y = 0f;
        directionToTarget.y = 0f;

        if (cacheForward != directionToTarget) {
            float angle = Vector3.Angle(directionToTarget, cacheForward);
            // The sign of the cross product's y gives the turn direction around the up axis.
            float sign = Vector3.Cross(directionToTarget, cacheForward).y;
            if (sign > 0) {
                angle = -angle;
            }
            cacheTransform.RotateAround(cacheTransform.position, Vector3.up, angle);
        }
    }

    /// <summary>
    /// Disabling, including the return to the pool, always interrupts and clears the falling
    /// fireballs.
    /// </summary>
    private void OnDisable()
    {
        Interrupt();
    }
}
