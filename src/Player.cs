using UnityEngine;

/// <summary>
/// The player's golem: links its controls, motor, rage and config, and counts its death.
/// </summary>
public class Player : MonoBehaviour
{
    public static Player Current { get; private set; }

    [SerializeField]
    private GolemConfig m_GolemConfig = new GolemConfig();

    public CharacterAttackUserControl attackControl;
    public CharacterUserControl userControl;
    public CharacterMotor controllableCharacter;
    public RageHolder rageHolder;

    private bool m_Dead;

    public Transform Transform { get; private set; }

    public GolemConfig GolemConfig
    {
        get { return m_GolemConfig; }
    }

    private void Awake()
    {
        Current = this;
        Transform = transform;
        Health health = GetComponent<Health>();
        if (health != null)
        {
            health.onDeath.AddListener(OnDeath);
        }
    }

    /// <summary>
    /// Counted once, even if health reaches 0 again after a heal.
    /// </summary>
    private void OnDeath()
    {
        if (!m_Dead)
        {
            m_Dead = true;
            StatsTracker.OnPlayerDied();
        }
    }

    private void OnDestroy()
    {
        if (Current == this)
        {
            Current = null;
        }
    }
}
