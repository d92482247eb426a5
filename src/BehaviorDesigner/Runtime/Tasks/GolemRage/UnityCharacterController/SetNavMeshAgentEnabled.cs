/*
 * Turns a NavMesh agent on a shared GameObject on or off in one tick, with its position updates
 * following the same flag. The agent is found once in OnStart and cached until OnReset.
 */
using UnityEngine;
using UnityEngine.AI;

namespace BehaviorDesigner.Runtime.Tasks.GolemRage.UnityCharacterController
{
    [TaskCategory("GolemRage/NavMeshAgent")]
    [TaskDescription("Enable/Disable a navMeshAgent")]
    public class SetNavMeshAgentEnabled : Action
    {
        [Tooltip("NavMeshAgent")]
        public SharedGameObject navMeshAgentObj;
        [Tooltip("enabled ?")]
        public SharedBool enabled = true;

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

            bool value = enabled.Value;
            // Both flags take the same value: false also stops the agent from writing the
            // transform, and true gives that back.
            navMeshAgent.updatePosition = value;
            navMeshAgent.enabled = value;

            return TaskStatus.Success;
        }

        public override void OnReset()
        {
            navMeshAgent = null;
        }
    }
}
