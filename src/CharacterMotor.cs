using UnityEngine;

/// <summary>
/// The golem's motor: runs forward along +x, moves across z up to MaxSpeedZ from the input it is
/// given, and rolls. Moves through a non-kinematic Rigidbody's velocity, else through the transform.
/// </summary>
public class CharacterMotor : MonoBehaviour
{
    [SerializeField]
    private float m_RunSpeed = 4f;
    [SerializeField]
    private float m_MaxSpeedZEditor = 5f;
    [SerializeField]
    private float m_MaxSpeedZMobile = 4f;

    [Header("Roll")]
    [SerializeField]
    private float m_RollSpeed = 9f;
    [SerializeField]
    private float m_RollDuration = 0.5f;
    public Attack rollAttack;
    public Animator animator;

    private Rigidbody m_Rigidbody;
    private Vector2 m_Input;
    private bool m_Moving;
    private float m_RollEndTime;

    public float MaxSpeedZ { get; set; }

    public float MaxSpeedZEditor
    {
        get { return m_MaxSpeedZEditor; }
    }

    public float MaxSpeedZMobile
    {
        get { return m_MaxSpeedZMobile; }
    }

    public bool IsRolling
    {
        get { return Time.time < m_RollEndTime; }
    }

    private void Awake()
    {
        m_Rigidbody = GetComponent<Rigidbody>();
        MaxSpeedZ = m_MaxSpeedZMobile;
        // The golem's GroundTest tests only once a caller turns it on.
        GroundTest groundTest = GetComponent<GroundTest>();
        if (groundTest != null)
        {
            groundTest.TestsEnabled = true;
        }
    }

    /// <summary>
    /// input.y in -1..1 steers across z; the forward run does not depend on the input.
    /// </summary>
    public void Move(Vector2 input)
    {
        m_Input = input;
        m_Moving = true;
    }

    public void Stop()
    {
        m_Moving = false;
    }

    public void Roll()
    {
        m_RollEndTime = Time.time + m_RollDuration;
        if (animator != null)
        {
            animator.SetTrigger("Roll");
        }
        if (rollAttack != null)
        {
            rollAttack.Activate();
        }
    }

    private void FixedUpdate()
    {
        Vector3 velocity = Vector3.zero;
        if (m_Moving)
        {
            velocity.x = IsRolling ? m_RollSpeed : m_RunSpeed;
            velocity.z = Mathf.Clamp(m_Input.y, -1f, 1f) * MaxSpeedZ;
        }

        if (m_Rigidbody != null && !m_Rigidbody.isKinematic)
        {
            velocity.y = m_Rigidbody.velocity.y;
            m_Rigidbody.velocity = velocity;
        }
        else if (m_Moving)
        {
            transform.position += velocity * Time.fixedDeltaTime;
        }
    }
}
