/*
 * Sends the agent to a GameObject's position and keeps Running until HasArrived reports arrival,
 * then returns Success. The position is read once per run and not followed afterwards. The agent
 * can be turned toward it with the FaceDestination helper from NavMeshMovement2D. The destination
 * transform is cached on first start and kept for later runs.
 */
using UnityEngine;
using UnityEngine.AI;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime.Tasks.Movement;

namespace BehaviorDesigner.Runtime.Tasks.GolemRage.UnityCharacterController
{
    [TaskCategory("GolemRage/NavMeshAgent")]
    [TaskDescription("Moves a navMeshAgent to a given distination")]
    public class MoveToDestination : NavMeshMovement2D
    {
        [Tooltip("The destination")]
        public SharedGameObject destinationObject;

        private Transform destinationTransform;
        /// <summary>
        /// Marks that this run has already set its destination. Arrival is tested only after that.
        /// </summary>
        private bool hasDestination = false;

        [Tooltip("LookAtDestinationObject")]
        public SharedBool lookAtDestination = true;

        [Tooltip("Should succes on first arrived ?")]
        public SharedBool successOnArrived = false;

        public override void OnStart()
        {
            base.OnStart();
            // Clearing this on every start means each run issues a fresh destination before any
            // arrival check.
            hasDestination = false; // Force to false to force to re-evaluate destination
            if (destinationTransform == null)
            {
                destinationTransform = destinationObject.Value.transform;
            }
        }

        // Returns sucess when arrived at destination.
        public override TaskStatus OnUpdate()
        {
            if (navMeshAgent == null)
            {
                Debug.LogWarning("NavMeshAgent is null");
                return TaskStatus.Failure;
            }

            if (navMeshAgent.enabled)
            {
                if (hasDestination && HasArrived())
                {
                    hasDestination = false;
                    return TaskStatus.Success;
                }

                if (!hasDestination)
                {
                    // Sampled once per run, so later movement of the object does not update the
                    // path.
                    SetDestination(destinationTransform.position);
                    hasDestination = true;

                    // Runs after SetDestination because FaceDestination reads the agent's
                    // destination.
                    if (lookAtDestination.Value)
                        FaceDestination();
                }
            }

            return TaskStatus.Running;
        }

        public override void OnEnd()
        {
            base.OnEnd();
            hasDestination = false;
        }
    }
}
