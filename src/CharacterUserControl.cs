using System;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

/// <summary>
/// The golem's movement and roll input: feeds the "Horizontal"/"Vertical" axes (scaled by the
/// "Sensibility" preference), or constantInput during a cinematic, to the motor each frame, and
/// rolls on the "Roll" button.
/// </summary>
public class CharacterUserControl : MonoBehaviour
{
    [SerializeField]
    private CharacterMotor m_Character;

    [SerializeField]
    private float m_RollCooldown = 1f;

    /// <summary>
    /// Used instead of the player's input while the camera is in cinematic mode (GameplayCinematic
    /// sets both).
    /// </summary>
    public Vector2 constantInput;
    public bool canRoll = true;

    public event Action onRoll;
    /// <summary>
    /// Raised when the roll cooldown after a roll has run out.
    /// </summary>
    public event Action onRollAvailable;

    private float m_NextRollTime;
    private bool m_WaitingRollAvailable;

    private void Awake()
    {
        if (m_Character == null)
        {
            m_Character = GetComponent<CharacterMotor>();
        }
    }

    private void Update()
    {
        if (CrossPlatformInputManager.GetButtonDown("Roll"))
        {
            TryRoll();
        }

        if (m_WaitingRollAvailable && Time.time >= m_NextRollTime)
        {
            m_WaitingRollAvailable = false;
            if (onRollAvailable != null)
            {
                onRollAvailable();
            }
        }

        Vector2 input = constantInput;
        if (!CameraManager.instance.IsCinematicMode)
        {
            // The default sensibility 0.5 keeps the axis as it is; 1 doubles it.
            float sensibility = PlayerPrefs.GetFloat("Sensibility", 0.5f) * 2f;
            input.x = Mathf.Clamp(CrossPlatformInputManager.GetAxis("Horizontal") * sensibility, -1f, 1f);
            input.y = Mathf.Clamp(CrossPlatformInputManager.GetAxis("Vertical") * sensibility, -1f, 1f);
        }
        m_Character.Move(input);
    }

    private void OnDisable()
    {
        if (m_Character != null)
        {
            m_Character.Stop();
        }
    }

    /// <summary>
    /// Rolls unless disabled, blocked by a zone (canRoll), already rolling or cooling down.
    /// </summary>
    public void TryRoll()
    {
        if (!enabled || !canRoll || Time.time < m_NextRollTime || m_Character.IsRolling)
        {
            return;
        }
        m_Character.Roll();
        m_NextRollTime = Time.time + m_RollCooldown;
        m_WaitingRollAvailable = true;
        if (onRoll != null)
        {
            onRoll();
        }
    }
}
