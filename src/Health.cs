/*
 * Tracks health between 0 and `maxHealth`, starting full in Start. AddAmount applies changes and
 * raises the healed or damaged difference, the health ratio and death. When `autoRegenerate` is
 * set, a coroutine adds `regenerationHealthPerSecond` once per second while regeneration is
 * enabled and health is not full.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class Health : MonoBehaviour
{

    [SerializeField]
    private float maxHealth = 40f;

    [SerializeField]
    private float regenerationHealthPerSecond = 4f;

    [Header("Regeneration")]
    [SerializeField]
    private bool autoRegenerate;

    [Header("Debug")]
    public bool invincible;

    public FloatEvent onHealthChanged = new FloatEvent();
    public FloatEvent onHealed = new FloatEvent();
    public FloatEvent onDamaged = new FloatEvent();
    public UnityEvent onDeath = new UnityEvent();

    protected float currentHealth;
    protected bool regenerationEnabled = true;

    private WaitForSeconds regenWaitInterval;

    public bool IsFull{
        get{
            return currentHealth == maxHealth;
        }
    }

    public float CurrentHealth
    {
        get
        {
            return currentHealth;
        }
    }

    public float MaxHealth
    {
        get
        {
            return maxHealth;
        }
        set
        {
            maxHealth = value;
            // Lowering the maximum clamps current health down; raising it leaves current health
            // unchanged; no events are raised.
            currentHealth = Mathf.Min(currentHealth, maxHealth);
        }
    }

    protected virtual void Awake()
    {
        regenWaitInterval = new WaitForSeconds(1);   
    }

    private void Start()
    {
        // Before Start runs, current health is 0.
        currentHealth = maxHealth;
        if (autoRegenerate)
        {
            StartCoroutine(AutoRegenerate());
        }
    }

    IEnumerator AutoRegenerate()
    {
        while (true)
        {
            if (regenerationEnabled && !IsFull)
            {
                AddAmount(regenerationHealthPerSecond);
            }
            yield return regenWaitInterval;
        }
    }

   

    public void AddAmount(float healthAmount)
    {
        if (healthAmount == 0)
        {
            return;
        }
        // Invincibility blocks only damage, never healing.
        if (invincible && healthAmount < 0){
            return;
        }
        var previousHealth = currentHealth;
        // With current 10 and max 40, adding -15 clamps to 0: onDamaged gets -10, onHealthChanged
        // gets 0, then onDeath fires. A change that clamps to the same value raises nothing.
        currentHealth = Mathf.Clamp(currentHealth + healthAmount, 0f, maxHealth);
        if (currentHealth != previousHealth){
            OnHealthChanged();
            float diff = currentHealth - previousHealth;
            if (diff > 0)
            {
                onHealed.Invoke(diff);
            }
            else if (diff < 0)
            {
                onDamaged.Invoke(diff);
            }
            onHealthChanged.Invoke(currentHealth / maxHealth);
            // Further damage at 0 changes nothing, so death fires once per fall to 0.
            if (currentHealth == 0f)
            {
                onDeath.Invoke();
            }
        }
    }

    protected virtual void OnHealthChanged()
    {
    }

   
    public void SetRegenerationEnabled(bool enabled)
    {
        regenerationEnabled = enabled;
    }

    private void OnDestroy()
    {
    }

}
