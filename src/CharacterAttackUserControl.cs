using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// The golem's attack input queue. Taps on the punch gestures punch (Punch1, Punch2, Punch3 in a
/// combo; a held tap is BigPunch); swipes, double taps and zones enqueue the other attacks. Each
/// queued attack is announced by onNewAttack, then started in turn: counted by StatsTracker,
/// triggered on the animator under its name and its hitbox (the child Attack of that name) activated.
/// </summary>
public class CharacterAttackUserControl : MonoBehaviour
{
    [Serializable]
    public class AttackInfo
    {
        public GolemConfigSO.AttackData attackData;
        public bool hold;

        public AttackInfo(GolemConfigSO.AttackData attackData, bool hold)
        {
            this.attackData = attackData;
            this.hold = hold;
        }
    }

    [Serializable]
    public class AttackEvent : UnityEvent<AttackInfo>
    {
    }

    public Animator animator;
    public TapGesture[] punchGestures;

    [SerializeField]
    private float m_HoldDuration = 0.4f;
    [SerializeField]
    private float m_AttackDuration = 0.4f;
    [SerializeField]
    private float m_ComboDelay = 0.5f;
    [SerializeField]
    private int m_MaxQueuedAttacks = 2;

    public AttackEvent onNewAttack = new AttackEvent();

    private bool m_EnableAttackInputs = true;
    private readonly Queue<AttackInfo> m_Queue = new Queue<AttackInfo>();
    private readonly Dictionary<string, float> m_NextInputTime = new Dictionary<string, float>();
    private readonly Dictionary<string, Attack> m_Hitboxes = new Dictionary<string, Attack>();
    private float m_AttackEndTime;
    private float m_ComboEndTime;
    private int m_PunchCombo;
    private bool m_Tapped;

    /// <summary>
    /// False inside a NoAttackInputZone: no attack is queued then.
    /// </summary>
    public bool EnableAttackInputs
    {
        get { return m_EnableAttackInputs; }
        set { m_EnableAttackInputs = value; }
    }

    /// <summary>
    /// While set, only the zone's attack (attackName as inputName, and hold) is queued.
    /// </summary>
    public SingleAttackZone SingleAttackZone { get; set; }

    private void Awake()
    {
        foreach (Attack attack in GetComponentsInChildren<Attack>())
        {
            m_Hitboxes[attack.attackName] = attack;
        }
    }

    private void Start()
    {
        foreach (TapGesture gesture in punchGestures)
        {
            TapGesture tapGesture = gesture;
            tapGesture.OnTap += OnPunchTap;
            tapGesture.OnTouchEnd += data => OnPunchTouchEnd(tapGesture);
        }
    }

    private void OnPunchTap(TapGesture.TapData data)
    {
        m_Tapped = true;
        TryEnqueueAttack(Player.Current.GolemConfig.punchAttack);
    }

    /// <summary>
    /// OnTouchEnd follows OnTap for a tap; a press held m_HoldDuration or longer is a held punch.
    /// </summary>
    private void OnPunchTouchEnd(TapGesture gesture)
    {
        bool tapped = m_Tapped;
        m_Tapped = false;
        if (!tapped && Time.unscaledTime - gesture.StartPressTime >= m_HoldDuration)
        {
            TryEnqueueHoldAttack(Player.Current.GolemConfig.punchAttack);
        }
    }

    public bool TryEnqueueAttack(GolemConfigSO.AttackData attackData)
    {
        return TryEnqueue(attackData, false);
    }

    public bool TryEnqueueHoldAttack(GolemConfigSO.AttackData attackData)
    {
        return TryEnqueue(attackData, true);
    }

    /// <summary>
    /// Refuses a locked attack, a hold the attack cannot do, a paused game, what EnqueueAttack refuses,
    /// or a use before its cooldown (unscaled time) has run out.
    /// </summary>
    private bool TryEnqueue(GolemConfigSO.AttackData attackData, bool hold)
    {
        if (!attackData.unlocked || (hold && !attackData.canUseHold) || Time.timeScale == 0 || !CanEnqueue(attackData, hold))
        {
            return false;
        }

        string key = attackData.inputName + hold;
        float nextTime;
        if (m_NextInputTime.TryGetValue(key, out nextTime) && Time.unscaledTime < nextTime)
        {
            return false;
        }
        m_NextInputTime[key] = Time.unscaledTime + (hold ? attackData.minDelayHoldAttack : attackData.minDelayNormalAttack);

        EnqueueAttack(new AttackInfo(attackData, hold));
        return true;
    }

    /// <summary>
    /// Queues the attack and announces it, unless disabled, inputs are off (NoAttackInputZone), a
    /// SingleAttackZone wants another attack or the queue is full. Unlock and cooldown are the
    /// callers' checks.
    /// </summary>
    public void EnqueueAttack(AttackInfo attackInfo)
    {
        if (!CanEnqueue(attackInfo.attackData, attackInfo.hold))
        {
            return;
        }
        m_Queue.Enqueue(attackInfo);
        onNewAttack.Invoke(attackInfo);
    }

    private bool CanEnqueue(GolemConfigSO.AttackData attackData, bool hold)
    {
        if (!enabled || !m_EnableAttackInputs || m_Queue.Count >= m_MaxQueuedAttacks)
        {
            return false;
        }
        return SingleAttackZone == null || (SingleAttackZone.attackName == attackData.inputName && SingleAttackZone.hold == hold);
    }

    private void Update()
    {
        if (m_Queue.Count > 0 && Time.time >= m_AttackEndTime)
        {
            StartAttack(m_Queue.Dequeue());
        }
    }

    private void OnDisable()
    {
        m_Queue.Clear();
    }

    private void StartAttack(AttackInfo attackInfo)
    {
        string attackName = GetAttackName(attackInfo);
        m_AttackEndTime = Time.time + m_AttackDuration;

        StatsTracker.OnAttacked(attackName);
        if (animator != null)
        {
            animator.SetTrigger(attackName);
        }
        Attack hitbox;
        if (m_Hitboxes.TryGetValue(attackName, out hitbox))
        {
            hitbox.Activate();
        }
    }

    /// <summary>
    /// Punch1, Punch2, Punch3 while each punch follows the last within m_ComboDelay of its end, then
    /// Punch1 again; BigPunch for a held punch; otherwise the inputName, prefixed "Hold" when held.
    /// </summary>
    private string GetAttackName(AttackInfo attackInfo)
    {
        string inputName = attackInfo.attackData.inputName;
        if (inputName != "Punch" || attackInfo.hold)
        {
            m_PunchCombo = 0;
            if (inputName == "Punch")
            {
                return "BigPunch";
            }
            return attackInfo.hold ? "Hold" + inputName : inputName;
        }

        m_PunchCombo = (Time.time <= m_ComboEndTime && m_PunchCombo < 3) ? m_PunchCombo + 1 : 1;
        m_ComboEndTime = Time.time + m_AttackDuration + m_ComboDelay;
        return "Punch" + m_PunchCombo;
    }
}
