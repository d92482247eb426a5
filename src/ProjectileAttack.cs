using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// The hitting part of a pooled projectile flown by ShootProjectile: on impact it damages the golem
/// when the golem is within hitRadius of the impact point.
/// </summary>
public class ProjectileAttack : MonoBehaviour
{
    [SerializeField]
    private Projectile m_Projectile = new Projectile();

    public float damage = 5f;
    public float hitRadius = 1f;

    public UnityEvent onStartShoot = new UnityEvent();
    public UnityEvent onImpact = new UnityEvent();

    /// <summary>
    /// True while the projectile flies.
    /// </summary>
    [HideInInspector]
    public bool impactTrigger;

    public Projectile Projectile
    {
        get { return m_Projectile; }
    }

    private void Awake()
    {
        onImpact.AddListener(Hit);
    }

    private void Hit()
    {
        Player player = Player.Current;
        if (player == null)
        {
            return;
        }
        Vector3 offset = player.Transform.position - transform.position;
        offset.y = 0f;
        Health health = player.GetComponent<Health>();
        if (health != null && offset.magnitude <= hitRadius)
        {
            health.AddAmount(-damage);
        }
    }
}
