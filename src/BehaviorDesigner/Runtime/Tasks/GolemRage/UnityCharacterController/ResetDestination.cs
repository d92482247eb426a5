/*
 * Stops a NavMesh agent found on a shared GameObject in a single tick. OnStart looks the agent up
 * once and caches it. OnUpdate then zeroes its velocity and clears its path, failing only when no
 * agent was found.
 */
using UnityEngine;
using UnityEngine.AI;

namespace BehaviorDesigner.Runtime.Tasks.GolemRage.UnityCharacterController
{
    [TaskCategory("GolemRage/NavMeshAgent")]
    [TaskDescription("Resets a navMeshAgent destination")]
    public class ResetDestination : Action
    {
        [Tooltip("NavMeshAgent that will move")]
        public SharedGameObject navMeshAgentObj;

        /// <summary>
        /// Kept across runs until OnReset clears it, so if the shared GameObject changes, the new
        /// object is not picked up before a reset.
        /// </summary>
        private NavMeshAgent navMeshAgent;

        public override void OnStart()
        {
            if (navMeshAgent == null) {
                navMeshAgent = navMeshAgentObj.Value.GetComponent<NavMeshAgent>();
            }
        }

        public override TaskStatus OnUpdate()
        {
            if (navMeshAgent == null) {
                Debug.LogWarning("NavMeshAgent is null");
                return TaskStatus.Failure;
            }

            if (navMeshAgent.enabled) {
                navMeshAgent.velocity = Vector3.zero;
                navMeshAgent.ResetPath();
            }

            return TaskStatus.Success;
        }

        public override void OnReset()
        {
            navMeshAgent = null;
        }
    }
}
