/*
 * Base task that adds left/right facing to NavMeshMovement. Subclasses call FaceDestination or
 * FaceTarget after setting a path. A FlipAbstract component mirrors the body while a shared flag
 * records which way it faces. OnStart must run before either helper, since it caches the agent
 * transform and the flip component.
 */
using UnityEngine;
using UnityEngine.AI;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime.Tasks.Movement;

namespace BehaviorDesigner.Runtime.Tasks.GolemRage.UnityCharacterController
{
    [TaskCategory("GolemRage")]
    [TaskDescription("Look at a destination after setting a destination")]
    public class NavMeshMovement2D : NavMeshMovement
    {
        [Tooltip("Flip script utility")]
        public SharedGameObject flipScriptObj;

        [Tooltip("Current facing state")]
        public SharedBool facingRight;

        [Tooltip("Face the opposite direction ?")]
        public bool faceOpposite = false;

        /// <summary>
        /// Cached once from the agent and kept across resets.
        /// </summary>
        private Transform navMeshTransform;

        private FlipAbstract flipScript;

        public override void OnStart()
        {
            base.OnStart();
            if (navMeshTransform == null)
            {
                navMeshTransform = navMeshAgent.transform;
            }
            if (flipScript == null)
            {
                flipScript = flipScriptObj.Value.GetComponent<FlipAbstract>();
            }
        }

        public void FaceDestination()
        {
            // Reads the agent's stored destination, so it follows the most recent SetDestination.
            FaceTarget(navMeshAgent.destination);
        }

        public void FaceTarget(Vector3 targetPosition)
        {
            Vector3 bodyPos = navMeshTransform.position;

            // With faceOpposite the flag is inverted, so the body ends with its back to the point.
            bool checkAgainst = faceOpposite ? !facingRight.Value : facingRight.Value;

            // An equal x never flips. Otherwise it flips whenever the point's side disagrees with
            // the effective facing.
            if ((targetPosition.x < bodyPos.x && checkAgainst) || (targetPosition.x > bodyPos.x && !checkAgainst))
            {
                flipScript.FlipX();
                facingRight.Value = !facingRight.Value;
            }
        }

        public override void OnReset()
        {
            // Only the flip component is cleared; the transform cache stays.
            flipScript = null;
        }

    }
}
