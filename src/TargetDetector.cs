using UnityEngine;
using BehaviorDesigner.Runtime;

/// <summary>
/// An enemy's target finder: once the golem comes within m_Range, it becomes the target, kept in
/// the tree variable "currentTarget" until Reset.
/// </summary>
public class TargetDetector : MonoBehaviour
{
    [SerializeField]
    private float m_Range = 8f;

    [SerializeField]
    private BehaviorTree m_Ai;

    public GameObject Target { get; private set; }

    private void Update()
    {
        Player player = Player.Current;
        if (Target != null || player == null)
        {
            return;
        }
        if (Vector3.Distance(transform.position, player.Transform.position) <= m_Range)
        {
            Target = player.gameObject;
            if (m_Ai != null)
            {
                m_Ai.SetVariableValue("currentTarget", Target);
            }
        }
    }

    public void Reset()
    {
        Target = null;
    }
}
