/*
 * Subscribes to the golem's Health death event and, when it fires, turns off both colliders,
 * freezes the rigidbody, disables movement and attack input, fires the death animation trigger and
 * stops the camera following.
 */
using UnityEngine;

public class GolemOnDeath : MonoBehaviour
{
    [SerializeField]
    private Health m_GolemHealth;

    [SerializeField]
    private Animator m_Animator;

    [SerializeField]
    private Rigidbody m_Rigidbody;

    [SerializeField]
    private Collider m_CapsuleCollider;

    [SerializeField]
    private Collider m_HitCollider;

    [SerializeField]
    private CharacterUserControl m_CharacterUserControl;
    [SerializeField]
    private CharacterAttackUserControl m_CharacterAttackUserControl;

    [SerializeField]
    private string m_DeathAnimTrigger = "Death";

    public void Start()
    {
        m_GolemHealth.onDeath.AddListener(OnDeath);
    }

    private void OnDeath()
    {
        m_CapsuleCollider.enabled = false;
        m_HitCollider.enabled = false;
        // Kinematic with no gravity keeps the body in place; with its colliders off it would
        // otherwise fall.
        m_Rigidbody.isKinematic = true;
        m_Rigidbody.useGravity = false;
        m_CharacterUserControl.enabled = false;
        m_CharacterAttackUserControl.enabled = false;
        m_Animator.SetTrigger(m_DeathAnimTrigger);
        CameraFollow cameraFollow = CameraManager.instance.CameraFollow;
        // The camera manager may have no follow component.
        if (cameraFollow != null){
            cameraFollow.enabled = false;
        }
    }
}
