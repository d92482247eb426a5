/*
 * Sets how a directly assigned NavMesh agent avoids obstacles, in one tick that always succeeds.
 */
using UnityEngine;
using UnityEngine.AI;

namespace BehaviorDesigner.Runtime.Tasks.GolemRage.UnityCharacterController
{
    [TaskCategory("GolemRage/NavMeshAgent")]
    [TaskDescription("Set the obstacle avoidance type of a navMeshAgent")]
    public class SetObstacleAvoidanceType : Action
    {
        [Tooltip("NavMeshAgent")]
        public NavMeshAgent navMeshAgent;
        [Tooltip("Obstacle avoidance type")]
        public ObstacleAvoidanceType obstacleAvoidanceType;

        public override void OnStart()
        {
        }

        public override TaskStatus OnUpdate()
        {
            // A disabled agent keeps its current avoidance type, yet the task still reports
            // success, so callers can't tell the value was skipped.
            if (navMeshAgent.enabled) {
                navMeshAgent.obstacleAvoidanceType = obstacleAvoidanceType;
            }

            return TaskStatus.Success;
        }

        public override void OnReset()
        {
        }
    }
}
