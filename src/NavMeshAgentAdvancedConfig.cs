/*
 * Copies the two inspector flags onto the NavMesh agent in Awake. With updatePosition or
 * updateRotation off, other code must move or turn the transform; changing the flags later does
 * not reach the agent.
 */
using UnityEngine;
using UnityEngine.AI;

[RequireComponent(typeof(NavMeshAgent))]
public class NavMeshAgentAdvancedConfig : MonoBehaviour
{
    private NavMeshAgent navMeshAgent;

    public bool updateRotation = true;
    public bool updatePosition = true;

    // Use this for initialization
    private void Awake()
    {
        navMeshAgent = GetComponent<NavMeshAgent>();
        navMeshAgent.updateRotation = updateRotation;
        navMeshAgent.updatePosition = updatePosition;
    }
}
