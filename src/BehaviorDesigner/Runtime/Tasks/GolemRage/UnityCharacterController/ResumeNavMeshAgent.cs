/*
 * Lets a directly assigned NavMesh agent move again and, unless resumeUpdatePosition is off, has
 * the agent drive the transform again; the task succeeds in one tick or fails when no agent is
 * set.
 */
using UnityEngine;
using UnityEngine.AI;

namespace BehaviorDesigner.Runtime.Tasks.GolemRage.UnityCharacterController
{
    [TaskCategory("GolemRage/NavMeshAgent")]
    [TaskDescription("Resumes a navMeshAgent")]
    public class ResumeNavMeshAgent : Action
    {
        [Tooltip("NavMeshAgent that will move")]
        public NavMeshAgent navMeshAgent;
        [Tooltip("Should also resume update position ?")]
        public bool resumeUpdatePosition = true;

        public override void OnStart()
        {
        }

        public override TaskStatus OnUpdate()
        {
            if (navMeshAgent == null) {
                Debug.LogWarning("NavMeshAgent is null");
                return TaskStatus.Failure;
            }

            navMeshAgent.Resume();
            if (resumeUpdatePosition) {
                navMeshAgent.updatePosition = true;
            }
            return TaskStatus.Success;
        }

        public override void OnReset()
        {
            // Clears the inspector-assigned agent itself, so after a reset OnUpdate fails until an
            // agent is assigned again.
            navMeshAgent = null;
        }
    }
}
