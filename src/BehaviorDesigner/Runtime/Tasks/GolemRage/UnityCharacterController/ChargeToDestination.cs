/*
 * Sends the NavMeshAgent to a point worked out from a target vector and keeps Running until the
 * agent arrives. OnStart saves the agent's acceleration and applies the configured one; OnEnd
 * restores it and zeroes velocity. The destination is chosen once per run, on the first tick the
 * agent is enabled. It lies either a fixed distance along the direction to the target, or past the
 * target on x.
 */
using UnityEngine;
using UnityEngine.AI;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime.Tasks.Movement;

namespace BehaviorDesigner.Runtime.Tasks.GolemRage.UnityCharacterController
{
    [TaskCategory("GolemRage/NavMeshAgent")]
    [TaskDescription("Charge to a destination using a NavMeshAgent")]
    public class ChargeToDestination : NavMeshMovement
    {
        [Tooltip("additionalDistance")]
        public SharedFloat additionalDistance = 0f;

        [Tooltip("additionalDistance")]
        public SharedFloat additionalDistanceInverse = 0f;

        [Tooltip("add inverse of additional distance when facing left")]
        public SharedBool useAddDistInverseOnFlipped = false;

        [Tooltip("The destination")]
        public SharedVector3 destinationVector;

        [Tooltip("acceleration")]
        public SharedFloat acceleration = 10f;

        [Tooltip("Use fixed distance ?")]
        public SharedBool useFixedDistance = false;

        [Tooltip("Fixed distance value")]
        public SharedFloat fixedDistance = 30f;

        [Tooltip("X Axis Only")]
        public SharedBool xAxisOnly = false;

        /// <summary>
        /// True once a destination is set. While true the destination is not recomputed and only
        /// arrival is polled.
        /// </summary>
        private bool charging = false;

        /// <summary>
        /// Holds the agent's own acceleration between OnStart and OnEnd.
        /// </summary>
        private float oldAcceleration;

        public override void OnStart()
        {
            base.OnStart();
            oldAcceleration = navMeshAgent.acceleration;
            navMeshAgent.acceleration = acceleration.Value;
        }

        public override TaskStatus OnUpdate()
        {
            if (navMeshAgent == null)
            {
                Debug.LogWarning("NavMeshAgent is null");
                return TaskStatus.Failure;
            }

            // While the agent is disabled, charging stays false and the task keeps Running, so the
            // charge waits until the agent is enabled.
            if (charging)
            {
                if (HasArrived())
                {
                    charging = false;
                    return TaskStatus.Success;
                }
            }
            else if (navMeshAgent.enabled)
            {
                Vector3 currPos = gameObject.transform.position;
                Vector3 destPos = destinationVector.Value;
                if (xAxisOnly.Value)
                {
                    // Matching z makes the direction purely along x, unless the two points share
                    // the same x.
                    destPos.z = currPos.z;
                }
                Vector3 diff = destPos - currPos;
                diff.Normalize();
                float addDist = 0f;
                // A negative diff.x means the destination lies to the left. The inverse distance
                // is used only then, and only when the flag is set.
                if (useAddDistInverseOnFlipped.Value && diff.x < 0)
                {
                    addDist = additionalDistanceInverse.Value;
                }
                else
                {
                    addDist = additionalDistance.Value;
                }
                if (useFixedDistance.Value)
                {
                    // Example: current (0,0,0), destination (10,0,0), fixedDistance 30 and addDist
                    // 5 give (35,0,0), however far the destination is.
                    SetDestination(currPos + diff * (fixedDistance.Value + addDist)); // Destination placed fixed distance from current pos
                }
                else
                {
                    // Only the x part of the overshoot is added. Example: destination (10,0,0)
                    // from (0,0,0) with addDist 5 gives (15,0,0).
                    SetDestination(destPos + new Vector3(diff.x * addDist, 0, 0)); // Destination placed past the target
                }
                charging = true;
            }
            return TaskStatus.Running;
        }

        public override void OnEnd()
        {
            base.OnEnd();
            // Zeroing velocity stops the agent's leftover motion whether the run arrived or was
            // cut short.
            navMeshAgent.velocity = Vector3.zero; // Resets velocity of navmeshagent
            navMeshAgent.acceleration = oldAcceleration;
            charging = false;
        }
    }
}
