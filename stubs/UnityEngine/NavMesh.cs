// Stand-in for UnityEngine.AI (Unity engine, not available here): the whole plane is walkable; an agent walks straight to its destination.
namespace UnityEngine.AI
{
    public enum ObstacleAvoidanceType { NoObstacleAvoidance, HighQualityObstacleAvoidance }

    public struct NavMeshHit
    {
        public Vector3 position { get; set; }
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;
        /// <summary>
        /// This always succeeds with the source point itself and ignores maxDistance and areaMask,
        /// unlike Unity, which snaps to the nearest mesh point or fails.
        /// </summary>
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = sourcePosition };
            return true;
        }
    }

    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f, acceleration = 8f;
        public bool updatePosition = true, updateRotation = true, isStopped;
        public ObstacleAvoidanceType obstacleAvoidanceType = ObstacleAvoidanceType.HighQualityObstacleAvoidance;
        // Set by the game's tasks; nothing here reads it.
        public Vector3 velocity;
        Vector3 m_Destination;
        bool m_HasPath;

        public Vector3 destination { get { return m_Destination; } }
        public bool hasPath { get { return m_HasPath; } }
        public float remainingDistance { get { return m_HasPath ? Vector3.Distance(transform.position, m_Destination) : 0f; } }

        public bool SetDestination(Vector3 target)
        {
            m_Destination = target;
            m_HasPath = true;
            return true;
        }
        public void Stop() { isStopped = true; }
        public void Resume() { isStopped = false; }
        public void ResetPath() { m_HasPath = false; }

        /// <summary>
        /// The agent moves straight at full speed from the first frame, ignoring acceleration and
        /// avoidance, unlike Unity's path following.
        /// </summary>
        void Update()
        {
            if (!m_HasPath || isStopped) return;
            var to = m_Destination - transform.position;
            float dist = to.magnitude;
            if (dist <= 0.001f) return;
            float step = Mathf.Min(speed * Time.deltaTime, dist);
            var dir = to / dist;
            if (updatePosition) transform.position += dir * step;
            if (updateRotation && (dir.x != 0f || dir.z != 0f)) transform.rotation = Quaternion.LookRotation(new Vector3(dir.x, 0f, dir.z));
        }
    }
}
