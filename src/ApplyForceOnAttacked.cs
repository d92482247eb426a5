/*
 * Pushes the Rigidbody away from an attacker position with one impulse: a horizontal part of
 * strength force plus a fixed upward part; a missing or kinematic body is skipped.
 */
using UnityEngine;

/// <summary>
/// Pushes its Rigidbody away from the attacker when the body is hit.
/// </summary>
public class ApplyForceOnAttacked : MonoBehaviour
{
    [SerializeField]
    private Rigidbody m_Rigidbody;
    public float force = 4f;
    public float upForce = 1f;

    private void Awake()
    {
        if (m_Rigidbody == null)
        {
            m_Rigidbody = GetComponent<Rigidbody>();
        }
    }

    public void Push(Vector3 attackerPosition)
    {
        if (m_Rigidbody == null || m_Rigidbody.isKinematic)
        {
            return;
        }
        Vector3 direction = transform.position - attackerPosition;
        // Zeroing y keeps the push flat; an attacker at the same x and z gives a zero direction,
        // so only upForce applies.
        direction.y = 0f;
        m_Rigidbody.AddForce(direction.normalized * force + Vector3.up * upForce, ForceMode.Impulse);
    }
}
