// Stand-in for UnityEngine.AI (Unity engine, not available here): the whole plane is walkable; an agent walks straight to its destination.
namespace UnityEngine.AI
{
    public enum ObstacleAvoidanceType { NoObstacleAvoidance, LowQualityObstacleAvoidance, MedQualityObstacleAvoidance, GoodQualityObstacleAvoidance, HighQualityObstacleAvoidance }

    public struct NavMeshHit
    {
        public Vector3 position { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public bool hit { get; set; }
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = sourcePosition, hit = true };
            return true;
        }
    }

    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f, angularSpeed = 120f, acceleration = 8f, stoppingDistance, radius = 0.5f, height = 2f, baseOffset;
        public bool autoBraking = true, updatePosition = true, updateRotation = true, isStopped;
        public ObstacleAvoidanceType obstacleAvoidanceType = ObstacleAvoidanceType.HighQualityObstacleAvoidance;
        public int avoidancePriority = 50;
        public Vector3 velocity;
        Vector3 m_Destination;
        bool m_HasPath;

        public Vector3 destination { get { return m_Destination; } set { SetDestination(value); } }
        public bool hasPath { get { return m_HasPath; } }
        public bool pathPending { get { return false; } }
        public bool isOnNavMesh { get { return enabled && gameObject.activeInHierarchy; } }
        public Vector3 nextPosition { get { return transform.position; } set { } }
        public Vector3 desiredVelocity { get { return velocity; } }
        public float remainingDistance { get { return m_HasPath ? Vector3.Distance(transform.position, m_Destination) : 0f; } }

        public bool SetDestination(Vector3 target)
        {
            m_Destination = target;
            m_HasPath = true;
            return true;
        }
        public void Stop() { isStopped = true; velocity = Vector3.zero; }
        public void Resume() { isStopped = false; }
        public void ResetPath() { m_HasPath = false; velocity = Vector3.zero; }
        public bool Warp(Vector3 newPosition) { transform.position = newPosition; m_HasPath = false; return true; }
        public void Move(Vector3 offset) { transform.position += offset; }

        void Update()
        {
            if (!m_HasPath || isStopped) { velocity = Vector3.zero; return; }
            var to = m_Destination - transform.position;
            float dist = to.magnitude;
            if (dist <= Mathf.Max(stoppingDistance, 0.001f)) { velocity = Vector3.zero; return; }
            float step = Mathf.Min(speed * Time.deltaTime, dist - stoppingDistance);
            var dir = to / dist;
            velocity = Time.deltaTime > 0f ? dir * (step / Time.deltaTime) : Vector3.zero;
            if (updatePosition) transform.position += dir * step;
            if (updateRotation && (dir.x != 0f || dir.z != 0f)) transform.rotation = Quaternion.LookRotation(new Vector3(dir.x, 0f, dir.z));
        }
    }
}
