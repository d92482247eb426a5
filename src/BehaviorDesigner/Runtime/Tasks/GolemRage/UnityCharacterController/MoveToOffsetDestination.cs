/*
 * Keeps moving the agent by the offset between a destination object and a reference object,
 * re-aiming every refresh interval. It can also turn the agent toward the destination with
 * FaceTarget from NavMeshMovement2D. It stays Running until stopped, unless successOnArrived is
 * set, in which case it succeeds the first time the agent arrives. Transforms are cached once, and
 * OnEnd clears the timer and flag.
 */
using UnityEngine;
using UnityEngine.AI;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime.Tasks.Movement;

namespace BehaviorDesigner.Runtime.Tasks.GolemRage.UnityCharacterController
{
    [TaskCategory("GolemRage/NavMeshAgent")]
    [TaskDescription("Moves a navMeshAgent to a position relative to the given ideal position of current target")]
    public class MoveToOffsetDestination : NavMeshMovement2D
    {
        [Tooltip("The destination")]
        public SharedGameObject destinationObject;

        [Tooltip("Object from which is calculated the offset distance to move")]
        public SharedGameObject offsetToDestination;

        [Tooltip("The refresh destination rate")]
        public SharedFloat refreshDestinationInterval;

        /// <summary>
        /// The transform cached by NavMeshMovement2D is private, so this class keeps its own.
        /// </summary>
        private Transform navMeshTransform;
        private Transform destinationTransform;

        private Transform offsetToDestinationTransform;

        private float waitForRefresh = 0f;
        private bool hasDestination = false;

        [Tooltip("LookAtDestinationObject")]
        public SharedBool lookAtDestination = true;

        [Tooltip("Should succes on first arrived ?")]
        public SharedBool successOnArrived = false;

        public override void OnStart()
        {
            base.OnStart();
            // All three transforms are cached together behind this one check, so later changes to
            // the shared objects have no effect.
            if (navMeshTransform == null)
            {
                navMeshTransform = navMeshAgent.transform;
                destinationTransform = destinationObject.Value.transform;
                offsetToDestinationTransform = offsetToDestination.Value.transform;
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
                // Arrival is checked once this run has set a destination, whatever the interval.
                if (hasDestination)
                {
                    if (HasArrived())
                    {
                        // Arrival zeroes the timer, so if the run continues, a new destination is
                        // set on this same tick.
                        waitForRefresh = 0f;
                        if (successOnArrived.Value)
                            return TaskStatus.Success;
                    }
                }
                
                if (waitForRefresh <= 0f)
                {
                    // The agent moves by the reference-to-destination offset from its own
                    // position. Example: agent (2,0,0), destination (10,0,0) and reference (4,0,0)
                    // give (8,0,0).
                    Vector3 offsetToDest = destinationTransform.position - offsetToDestinationTransform.position;
                    SetDestination(navMeshTransform.position + offsetToDest);
                    if (lookAtDestination.Value)
                        FaceTarget(destinationTransform.position);
                    // An interval of zero or less re-aims on every tick.
                    waitForRefresh = refreshDestinationInterval.Value;
                    hasDestination = true;
                }
                else
                {
                    waitForRefresh -= Time.deltaTime;
                }
            }

            return TaskStatus.Running;
        }

        public override void OnEnd()
        {
            base.OnEnd();
            waitForRefresh = 0f;
            hasDestination = false;
        }
    }
}
