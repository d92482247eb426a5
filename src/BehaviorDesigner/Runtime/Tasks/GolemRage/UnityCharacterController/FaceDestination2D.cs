/*
 * Turns a body left or right toward the NavMeshAgent's current destination by mirroring its local
 * x scale. A shared facing flag is toggled with each flip. The body transform is cached on first
 * start and kept across runs.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

namespace BehaviorDesigner.Runtime.Tasks.GolemRage.UnityCharacterController
{
    [TaskCategory("GolemRage")]
    [TaskDescription("Look at a destination")]
	public class FaceDestination2D : Action
	{
        [Tooltip("Body that will look at target")]
        public SharedGameObject bodyGameObject;

        /// <summary>
        /// A plain field, not a shared variable, so the agent is assigned directly on the task.
        /// </summary>
        [Tooltip("NavMeshAgent for destination")]
        public UnityEngine.AI.NavMeshAgent navMeshAgent;

        [Tooltip("Current facing state")]
        public SharedBool facingRight;

        [Tooltip("Face the opposite direction ?")]
        public bool faceOpposite = false;


        private Transform bodyTransform;

        public override void OnStart()
        {
            if (bodyTransform == null)
            {
                bodyTransform = bodyGameObject.Value.transform;
            }
        }

        public override TaskStatus OnUpdate()
        {
            // Destination transform
            Vector3 destVec = navMeshAgent.destination;

            Vector3 bodyPos = bodyTransform.position;

            // With faceOpposite the flag is inverted before the test, so the body ends with its
            // back to the destination.
            bool checkAgainst = faceOpposite ? !facingRight.Value : facingRight.Value;

            // Flips when the destination is left of the body while the effective flag says right,
            // or right while it says left. An equal x never flips.
            if ((destVec.x < bodyPos.x && checkAgainst) || (destVec.x > bodyPos.x && !checkAgainst))
            {
                FlipBody();
                facingRight.Value = !facingRight.Value;
            }
            
            return TaskStatus.Success;
        }

        private void FlipBody()
        {
            Vector3 tmpScale = bodyTransform.localScale;
            // Negating the x scale mirrors the body and all its children.
            tmpScale.x *= -1;
            bodyTransform.localScale = tmpScale;
        }

        public override void OnReset()
        {
        }

    }
}
