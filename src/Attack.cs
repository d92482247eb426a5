using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A hitbox (a trigger collider on the same object), live for activeDuration after Activate. Each
/// Health it overlaps, other than its owner's, is hit once per activation: the target's
/// ReactToAttack may refuse the hit; otherwise the target loses damage, HitCount grows and the
/// owner's rage grows. With a carryPoint it is a grab: a Grabbable hit is carried, then thrown with
/// its projectedAttack live.
/// </summary>
public class Attack : MonoBehaviour
{
    public string attackName;
    public float damage = 10f;
    public float rageOnHit = 5f;
    public float activeDuration = 0.2f;
    public bool stun;
    /// <summary>
    /// When set, only colliders with this tag are hit.
    /// </summary>
    public string targetTag;

    [Header("Owner (found in the parents when empty)")]
    public Health owner;
    public RageHolder rageHolder;

    [Header("Grab")]
    public Transform carryPoint;
    public float carryDuration = 0.6f;
    public Vector3 throwVelocity = new Vector3(12f, 3f, 0f);

    public UnityEvent onHitCountChanged = new UnityEvent();

    private Collider m_Collider;
    private float m_EndTime;
    private readonly List<GameObject> m_Hit = new List<GameObject>();
    private Grabbable m_Carried;

    public int HitCount { get; private set; }

    private void Awake()
    {
        m_Collider = GetComponent<Collider>();
        if (m_Collider != null)
        {
            m_Collider.enabled = false;
        }
        if (owner == null)
        {
            owner = GetComponentInParent<Health>();
        }
        if (rageHolder == null)
        {
            rageHolder = GetComponentInParent<RageHolder>();
        }
    }

    /// <summary>
    /// Turns the hitbox on for activeDuration (scaled time) and starts a new hit count.
    /// </summary>
    public void Activate()
    {
        m_Hit.Clear();
        HitCount = 0;
        m_EndTime = Time.time + activeDuration;
        m_Collider.enabled = true;
    }

    private void Update()
    {
        if (m_Collider != null && m_Collider.enabled && Time.time >= m_EndTime)
        {
            m_Collider.enabled = false;
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (!m_Collider.enabled || (!string.IsNullOrEmpty(targetTag) && !other.CompareTag(targetTag)))
        {
            return;
        }
        Health health = other.GetComponentInParent<Health>();
        if (health == null || health == owner || health.CurrentHealth <= 0 || m_Hit.Contains(health.gameObject))
        {
            return;
        }
        ReactToAttack reactToAttack = other.GetComponentInParent<ReactToAttack>();
        if (reactToAttack != null && !reactToAttack.React(this))
        {
            return;
        }

        m_Hit.Add(health.gameObject);
        health.AddAmount(-damage);
        HitCount++;
        onHitCountChanged.Invoke();
        if (rageHolder != null)
        {
            rageHolder.AddRage(rageOnHit);
        }

        Grabbable grabbable = other.GetComponentInParent<Grabbable>();
        if (carryPoint != null && grabbable != null && m_Carried == null && health.CurrentHealth > 0)
        {
            StartCoroutine(CarryAndThrow(grabbable));
        }
    }

    private IEnumerator CarryAndThrow(Grabbable grabbable)
    {
        m_Carried = grabbable;
        grabbable.rigidbody_.isKinematic = true;
        grabbable.collider_.enabled = false;
        grabbable.transform.SetParent(carryPoint);
        grabbable.transform.localPosition = Vector3.zero;

        yield return new WaitForSeconds(carryDuration);

        m_Carried = null;
        if (grabbable == null)
        {
            yield break;
        }
        grabbable.transform.SetParent(null);
        grabbable.collider_.enabled = true;
        grabbable.rigidbody_.isKinematic = false;
        grabbable.rigidbody_.velocity = throwVelocity;
        if (grabbable.projectedAttack != null)
        {
            grabbable.projectedAttack.rageHolder = rageHolder;
            grabbable.projectedAttack.Activate();
        }
    }
}
