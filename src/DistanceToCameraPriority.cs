/*
 * Reports as priority the straight-line distance from the managed camera to this object, using the
 * transform cached in Awake, or the live one before Awake runs.
 */
using UnityEngine;

public class DistanceToCameraPriority : PriorityCalculator
{
    private Transform m_Transform;
    public Transform Transform => m_Transform ?? transform;

    private void Awake()
    {
        m_Transform = transform;
    }

    public override float GetPriority()
    {
        return (CameraManager.instance.Transform.position - Transform.position).magnitude;
    }
}
