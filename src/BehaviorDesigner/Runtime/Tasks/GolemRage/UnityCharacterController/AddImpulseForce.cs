/*
 * Applies one impulse to a cached Rigidbody and returns Success on the same tick. OnStart looks up
 * the Rigidbody and FlipAbstract components once and keeps them across runs. In target mode
 * OnUpdate aims the force at the current target and flips the body and the shared facing flag if
 * they disagree. Otherwise it mirrors the configured force on x when the body faces left.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

namespace BehaviorDesigner.Runtime.Tasks.GolemRage.UnityCharacterController
{
    [TaskCategory("GolemRage/Rigidbody")]
    [TaskDescription("Add a force to a rigidbody")]
    public class AddImpulseForce : Action
    {
        [Tooltip("Rigidbody")]
        public SharedGameObject rigidbodyObj;

        [Tooltip("Force vector")]
        public SharedVector3 force;

        [Tooltip("IsFacingRight")]
        public SharedBool facingRight;

        [Tooltip("FlipScript")]
        public SharedGameObject flipScriptObj;

        [Tooltip("Move in target direction ?")]
        public SharedBool moveInTargetDirection;

        [Tooltip("Rigidbody")]
        public SharedGameObject currentTarget;


        private Rigidbody rigidbody;

        private FlipAbstract flipScript;

        public override void OnStart()
        {
            // Both lookups run only while the cache is empty and nothing clears it, so a later
            // change to rigidbodyObj or flipScriptObj is not picked up.
            if (rigidbody == null)
            {
                rigidbody = rigidbodyObj.Value.GetComponent<Rigidbody>();
            }
            if (flipScript == null)
            {
                flipScript = flipScriptObj.Value.GetComponent<FlipAbstract>();
            }
        }

        public override TaskStatus OnUpdate()
        {
            bool faceRight = facingRight.Value;
            Vector3 applyForce = force.Value;

            if (moveInTargetDirection.Value)
            {
                // Only the x component of the force is used here, as a magnitude along the
                // normalized body-to-target direction. Example: force (8,2,0) with the target
                // straight to the left gives (-8,0,0).
                float xForce = applyForce.x;
                Vector3 targetPos = currentTarget.Value.transform.position;
                Vector3 bodyPos = rigidbody.position;
                Vector3 direction = targetPos - bodyPos;
                direction = direction.normalized;
                applyForce = direction * xForce;
                // A direction.x of exactly zero counts as facing left.
                if ((direction.x > 0) != faceRight) // Not same direction as facing state
                {
                    flipScript.FlipX();
                    faceRight = !faceRight;
                    facingRight.Value = faceRight;
                }
            }
            else if (!faceRight)
            {
                // Without target mode the force is read as right-facing, so facing left negates x
                // only: (5,3,0) becomes (-5,3,0).
                applyForce.x *= -1;
            }

            rigidbody.AddForce(applyForce, ForceMode.Impulse);
            
            return TaskStatus.Success;
        }

        public override void OnReset()
        {
        }

    }
}
