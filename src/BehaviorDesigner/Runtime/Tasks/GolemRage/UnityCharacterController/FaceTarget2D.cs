/*
 * Turns a body toward a target GameObject along x by calling FlipX on a FlipAbstract component and
 * toggling a shared facing flag, then returns Success. OnStart re-reads the target transform only
 * when the shared target object has changed. The body transform and flip component stay cached
 * until OnReset clears them.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

namespace BehaviorDesigner.Runtime.Tasks.GolemRage.UnityCharacterController
{
    [TaskCategory("GolemRage")]
    [TaskDescription("Look at a target")]
    public class FaceTarget2D : Action
    {
        [Tooltip("Body that will look at target")]
		public SharedGameObject bodyGameObject;

        [Tooltip("Target to look at")]
        public SharedGameObject targetToLookAt;

        [Tooltip("Flip Script")]
        public SharedGameObject flipScriptObj;

        [Tooltip("Current facing state")]
        public SharedBool facingRight;

        [Tooltip("Face the opposite direction ?")]
        public bool faceOpposite = false;

        /// <summary>
        /// The last target whose transform was cached, compared by reference so that a new target
        /// replaces targetTransform on the next start.
        /// </summary>
        private GameObject prevTarget;
        private Transform bodyTransform;
        private Transform targetTransform;

        private FlipAbstract flipScript;

        public override void OnStart()
        {
            GameObject currentTarget = targetToLookAt.Value;
            if (prevTarget != currentTarget)
            {
                prevTarget = currentTarget;
                targetTransform = currentTarget.transform;
            }

            if (bodyTransform == null)
            {
                bodyTransform = bodyGameObject.Value.transform;
            }

            if (flipScript == null)
            {
                flipScript = flipScriptObj.Value.GetComponent<FlipAbstract>();
            }
        }

        public override TaskStatus OnUpdate()
        {
            // Destination transform
            Vector3 destVec = targetTransform.position;

            Vector3 bodyPos = bodyTransform.position;

            // With faceOpposite the flag is inverted, so the body ends with its back to the
            // target.
            bool checkAgainst = faceOpposite ? !facingRight.Value : facingRight.Value;

            // An equal x never flips. Otherwise it flips whenever the target's side disagrees with
            // the effective facing.
            if ((destVec.x < bodyPos.x && checkAgainst) || (destVec.x > bodyPos.x && !checkAgainst))
            {
                // FlipAbstract does the visual flip and the flag is toggled here, keeping the two
                // in step.
                flipScript.FlipX();
                facingRight.Value = !facingRight.Value;
            }

            return TaskStatus.Success;
        }

        public override void OnReset()
        {
            Debug.Log("FaceTarget2D RESET");
            // Clearing these makes OnStart fetch them again. prevTarget and targetTransform are
            // kept.
            bodyTransform = null;
            flipScript = null;
        }
    }
}
