/*
 * Moves the agent by the offset between a destination object and a reference object. The task
 * returns Success on arrival, or when the refresh interval runs out after a destination was set.
 * Transforms are cached once on first start. OnEnd zeroes the timer so each run sets a destination
 * on its first tick; moving is cleared only on arrival.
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
    public class MoveToOffsetDestinationInterval : NavMeshMovement
    {
        [Tooltip("The destination")]
        public SharedGameObject destinationObject;

        [Tooltip("Object from which is calculated the offset distance to move")]
        public SharedGameObject offsetToDestination;

        [Tooltip("The refresh destination rate")]
        public SharedFloat refreshInterval;

        private Transform navMeshTransform = null;
        private Transform destinationTransform = null;
        private Transform offsetToDestinationTransform = null;
        private float waitForInterval = 0f;
        /// <summary>
        /// Cleared only on arrival. OnEnd leaves it as it is, so it carries into the next run.
        /// </summary>
        private bool moving = false;

        public override void OnStart()
        {
            base.OnStart();
            if (navMeshTransform == null)
            {
                navMeshTransform = navMeshAgent.transform;
                destinationTransform = destinationObject.Value.transform;
                offsetToDestinationTransform = offsetToDestination.Value.transform;
            }
        }

        public override TaskStatus OnUpdate()
        {
            if (navMeshAgent == null)
            {
                Debug.LogWarning("NavMeshAgent is null");
                return TaskStatus.Failure;
            }
            
            if (navMeshAgent.enabled)
            {
                // Arrival is checked before re-aiming, and it resets the timer for the next run.
                if (moving && HasArrived())
                {
                    moving = false;
                    waitForInterval = 0;
                    return TaskStatus.Success;
                }
                if (waitForInterval <= 0)
                {
                    // Example: destination (0,0,5), reference (0,0,2) and agent (1,0,1) give a
                    // destination of (1,0,4).
                    Vector3 offsetToDest = destinationTransform.position - offsetToDestinationTransform.position;
                    SetDestination(navMeshTransform.position + offsetToDest);
                    waitForInterval = refreshInterval.Value;
                    moving = true;
                }
                else
                {
                    waitForInterval -= Time.deltaTime;
                    // The countdown alone ends the run with Success. Example: an interval of 0.5
                    // at 60 fps lasts about 30 ticks.
                    if (waitForInterval <= 0)
                    {
                        return TaskStatus.Success;
                    }
                }
            }
            return TaskStatus.Running;
        }

        public override void OnEnd()
        {
            base.OnEnd();
            waitForInterval = 0f;
        }
    }
}
