/*
 * Switches the Rigidbody on a shared GameObject between kinematic and physics-driven in one tick.
 * The body is found once in OnStart and cached until OnReset; the task fails only when none was
 * found.
 */
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks.GolemRage.UnityCharacterController
{
    [TaskCategory("GolemRage/Rigidbody")]
    [TaskDescription("Set a rigidbody kinematic on/off")]
    public class SetRigidbodyKinematic : Action
    {
        [Tooltip("Rigidbody")]
        public SharedGameObject rigidbodyObj;
        [Tooltip("kinmatic on/off")]
        public bool kinematic;

        private Rigidbody rigidbody;

        public override void OnStart()
        {
            if (rigidbody == null) {
                rigidbody = rigidbodyObj.Value.GetComponent<Rigidbody>();
            }
        }

        public override TaskStatus OnUpdate()
        {
            if (rigidbody == null) {
                Debug.LogWarning("Rigidbody is null");
                return TaskStatus.Failure;
            }

            // When kinematic, forces and collisions no longer move the body; only scripts or
            // animation do.
            rigidbody.isKinematic = kinematic;

            return TaskStatus.Success;
        }

        public override void OnReset()
        {
            rigidbody = null;
        }
    }
}
