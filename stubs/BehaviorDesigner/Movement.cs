// Stand-in for Behavior Designer Movement pack's NavMeshMovement (Opsive package, not available here): drives the task object's NavMeshAgent.
using UnityEngine;
using UnityEngine.AI;

namespace BehaviorDesigner.Runtime.Tasks.Movement
{
    public abstract class NavMeshMovement : Action
    {
        public SharedFloat speed = 10f;
        public SharedFloat arriveDistance = 0.2f;

        protected NavMeshAgent navMeshAgent;

        public override void OnAwake()
        {
            navMeshAgent = GetComponent<NavMeshAgent>();
        }

        public override void OnStart()
        {
            navMeshAgent.speed = speed.Value;
            navMeshAgent.isStopped = false;
        }

        protected bool SetDestination(Vector3 destination)
        {
            navMeshAgent.isStopped = false;
            return navMeshAgent.SetDestination(destination);
        }

        protected bool HasArrived()
        {
            return navMeshAgent.remainingDistance <= arriveDistance.Value;
        }

        // Halts without clearing the path, so remainingDistance still tells how far the destination is.
        protected void Stop() { navMeshAgent.isStopped = true; }

        public override void OnEnd()
        {
            Stop();
        }
    }
}
