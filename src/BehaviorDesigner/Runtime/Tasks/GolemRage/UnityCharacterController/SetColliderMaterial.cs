/*
 * Assigns a physics material to the Collider on a shared GameObject. The collider is looked up
 * again on each start, and the material is set in one tick that always succeeds.
 */
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks.GolemRage.UnityCharacterController
{
    [TaskCategory("GolemRage/Physic")]
    [TaskDescription("Set a collider material")]
    public class SetColliderMaterial : Action
    {
        [Tooltip("Collider")]
        public SharedGameObject colliderObj;
        [Tooltip("Material")]
        public PhysicMaterial physMaterial;

        private Collider m_Collider;

        public override void OnStart()
        {
            // GetComponent returns a single Collider even when the object has several, so only
            // that one gets the material.
            m_Collider = colliderObj.Value.GetComponent<Collider>();
        }

        public override TaskStatus OnUpdate()
        {
            m_Collider.material = physMaterial;

            return TaskStatus.Success;
        }

        public override void OnReset()
        {
        }
    }
}
