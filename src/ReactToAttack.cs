using UnityEngine;

/// <summary>
/// Makes an object react to attacks its filter accepts (every attack when it has none): a hit or
/// stun animation (a stun by the golem is counted in the stats) and a push away from the attack's
/// owner (or its hitbox) through ApplyForceOnAttacked.
/// </summary>
public class ReactToAttack : MonoBehaviour
{
    public ReactToAttackFilter filter;
    public Animator animator;
    public ApplyForceOnAttacked applyForce;

    private void Awake()
    {
        if (applyForce == null)
        {
            applyForce = GetComponent<ApplyForceOnAttacked>();
        }
    }

    /// <summary>
    /// Returns false when the attack does not count here (disabled or refused by the filter).
    /// </summary>
    public bool React(Attack attack)
    {
        if (!enabled || (filter != null && !filter.Accepts(attack)))
        {
            return false;
        }

        // Only stuns dealt to enemies count in the player's stats.
        if (attack.stun && GetComponentInParent<Player>() == null)
        {
            StatsTracker.OnStunned();
        }
        if (animator != null)
        {
            animator.SetTrigger(attack.stun ? "Stun" : "Hit");
        }
        if (applyForce != null)
        {
            applyForce.Push(attack.owner != null ? attack.owner.transform.position : attack.transform.position);
        }
        return true;
    }
}
