/*
 * Steers a NavMeshAgent toward a GameObject. The task returns Success on arrival, or once a
 * refresh interval has run down after a destination was set. The destination is the object's live
 * position, or a position frozen at start when refreshing is off. With interception on and the
 * target moving toward the agent from its left on x, it is instead a point worked out from the
 * target's heading and a speed ratio, then snapped to the NavMesh. The moving flag and the timer
 * carry state between ticks and across runs.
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
    public class MoveToDestinationInterval : NavMeshMovement
    {
        [Tooltip("The destination")]
        public SharedGameObject destinationObject;

        [Tooltip("The refresh destination rate")]
        public SharedFloat refreshInterval;

        [Tooltip("Intercept target?")]
        public SharedBool anticipateDestination = false;

        [Tooltip("Move speed ratio between agent and target, 1 if same speed, more if faster than target")]
        public SharedFloat agentSpeedRatioToTarget = 1f;

        [Tooltip("Refresh destination position at each interval ?")]
        public SharedBool refreshDestination = true;

        private Transform destinationTransform = null;
        private float waitForInterval = 0f;
        /// <summary>
        /// Set when a destination is issued and cleared only on arrival. OnEnd leaves it alone, so
        /// after a timeout it stays true into the next run.
        /// </summary>
        private bool moving = false;

        private Vector3 initialDestinationPosition = Vector3.zero;

        private Rigidbody targetBody = null;

        public override void OnStart()
        {
            base.OnStart();
            if (destinationTransform == null)
            {
                destinationTransform = destinationObject.Value.transform;
            }
            if (anticipateDestination.Value)
            {
                targetBody = destinationObject.Value.GetComponent<Rigidbody>();
            }
            // The point is captured only while not moving, so runs that ended by timeout keep the
            // same frozen point until an arrival clears moving.
            if (!moving && !refreshDestination.Value)
            {
                // Fixe initialDestinationPosition on first start to rest value when moving completely on a full run
                initialDestinationPosition = destinationTransform.position;
            }
        }

        /// <summary>
        /// The live position when refreshing, otherwise the point frozen in OnStart.
        /// </summary>
        private Vector3 GetDestinationPosition()
        {
            if (refreshDestination.Value)
                return destinationTransform.position;
            return initialDestinationPosition;
        }

        public override TaskStatus OnUpdate()
        {
            if (navMeshAgent == null)
            {
                Debug.LogWarning("NavMeshAgent is null");
                return TaskStatus.Failure;
            }

            NavMeshHit hit = new NavMeshHit();

            if (navMeshAgent.enabled)
            {
                // An arrival resets the timer, so the next run issues a destination on its first
                // tick.
                if (moving && HasArrived())
                {
                    moving = false;
                    waitForInterval = 0;
                    return TaskStatus.Success;
                }
                Vector3 destinationPosition = GetDestinationPosition();
                // Both OnEnd and arrival leave the timer at zero, so a destination is issued on
                // the first tick of each run.
                if (waitForInterval <= 0)
                {
                    if (anticipateDestination.Value)
                    {
                        Vector3 targetPosition = destinationPosition;
                        // Needs the Rigidbody that OnStart fetches from the destination object,
                        // which it does only when anticipation was on at start.
                        Vector3 targetDirection = targetBody.velocity.normalized;
                        Vector3 agentPosition = gameObject.transform.position;
                        bool movingTowardsAgent = false;

                        // The target counts as approaching when it heads +x with the agent to its
                        // right, or -x with the agent to its left. A zero x velocity never counts.
                        if ((targetDirection.x > 0 && agentPosition.x > targetPosition.x) || (targetDirection.x < 0 && agentPosition.x < targetPosition.x))
                        {
                            movingTowardsAgent = true;
                        }

                        float distOnAxisX = agentPosition.x - targetPosition.x;

                        // distOnAxisX must be positive, so only the first case (agent right of
                        // target, target heading +x) is intercepted. Every other case goes to the
                        // plain position.
                        if (movingTowardsAgent && distOnAxisX > 0)
                        {
                            // targetDirection.x is nonzero here, so slope is the change in z per
                            // unit of x along the target's heading.
                            float slope = targetDirection.z / targetDirection.x;

                            Vector3 pointToReachFirst = targetPosition;
                            pointToReachFirst.x += distOnAxisX;
                            // This is where the target's straight path reaches the agent's x.
                            // Example: target (0,0,0) heading (1,0,1) and agent (10,0,0) give
                            // (10,0,10).
                            pointToReachFirst.z += (distOnAxisX) * slope;

                            Vector3 dirCrossPoint = pointToReachFirst - targetPosition;

                            // Clamping the ratio to 0.1..10 keeps middlePos between 0.05 and 0.95.
                            float moveSpeedClamped = Mathf.Clamp(agentSpeedRatioToTarget.Value, 0.1f, 10);

                            float middlePos = 0.5f; // Classic middle position on same dir, same speed
                            // if illayer is faster than target ;
                            if (moveSpeedClamped > 1)
                            {
                                // Ratio 2 gives 0.25 and ratio 0.5 gives 0.75, so a faster agent
                                // aims at a point earlier along the target's path.
                                middlePos = 0.5f / moveSpeedClamped;
                            }
                            // If target faster than player ;
                            else if (moveSpeedClamped < 1)
                            {
                                middlePos = 1f - 0.5f * moveSpeedClamped;
                            }
                            // In the example with ratio 1, middlePointWithSpeed is (5,0,5).
                            Vector3 middlePointWithSpeed = targetPosition + dirCrossPoint * middlePos;

                            Vector3 hypotheticalTrajectory = (middlePointWithSpeed - agentPosition).normalized;


                            float distTransverseDestinationToMiddle = Vector3.Distance(middlePointWithSpeed, targetPosition);

                            Vector3 fixedDestination = middlePointWithSpeed;
                            // The middle point lies strictly between the target and the agent on
                            // x, so hypotheticalTrajectory.x is negative and nonzero. The scaling
                            // gives clampedTrajectory an x of exactly the target-to-middle
                            // distance. In the example this is (7.07,0,-7.07), so fixedDestination
                            // becomes (-2.07,0,12.07) before sampling.
                            Vector3 clampedTrajectory = hypotheticalTrajectory * (distTransverseDestinationToMiddle / hypotheticalTrajectory.x);

                            fixedDestination -= clampedTrajectory;

                            int nbTries = 0;
                            float sphereSize = 20; // Radius extension always got bigger

                            // Tries up to five sample radii: 20, 35, 50, 65 and 80. If none hits,
                            // the unsnapped point is used.
                            while (nbTries < 5)
                            {
                                if (NavMesh.SamplePosition(fixedDestination, out hit, sphereSize, NavMesh.AllAreas))
                                {
                                    fixedDestination = hit.position;
                                    break;
                                }
                                else
                                {
                                    sphereSize += 15f;
                                }
                                nbTries++;
                            }


                            SetDestination(fixedDestination);
                        }
                        else
                        {
                            SetDestination(destinationPosition);
                        }
                    }
                    else
                    {
                        SetDestination(destinationPosition);
                    }
                    // A refreshInterval of zero or less makes the next tick issue a new
                    // destination instead of timing out.
                    waitForInterval = refreshInterval.Value;
                    moving = true;
                }
                else
                {
                    waitForInterval -= Time.deltaTime;
                    // A timeout also returns Success. OnEnd then zeroes the timer, so the next run
                    // picks a new target on its first tick.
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
