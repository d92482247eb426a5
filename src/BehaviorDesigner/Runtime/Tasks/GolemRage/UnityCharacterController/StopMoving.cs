/*
 * Halts a directly assigned NavMesh agent in one tick, failing only when no agent is set.
 */
using UnityEngine;
using UnityEngine.AI;

namespace BehaviorDesigner.Runtime.Tasks.GolemRage.UnityCharacterController
{
    [TaskCategory("GolemRage/NavMeshAgent")]
    [TaskDescription("Stops a navMeshAgent from moving")]
    public class StopMoving : Action
    {
        [Tooltip("NavMeshAgent that will move")]
    public NavMeshAgent navMeshAgent;

        public override void OnStart()
        {
        }

        public override TaskStatus OnUpdate()
        {
            if (navMeshAgent == null) {
                Debug.LogWarning("NavMeshAgent is null");
                return TaskStatus.Failure;
            }

            // Unlike ResetDestination, this keeps the agent's path, so ResumeNavMeshAgent can let
            // it continue along it.
            navMeshAgent.Stop();
            return TaskStatus.Success;
        }

        public override void OnReset()
        {
            navMeshAgent = null;
        }
    }
}
