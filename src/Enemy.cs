/*
 * Wraps an enemy's behavior tree. IsFacingRight reads and writes the tree's `facingRight`
 * variable. FacePlayer flips the enemy toward Player.Current when needed. Reset moves the enemy
 * back to the position captured in Start, resets the target detector, clears the tree's target and
 * attack reload, then restarts the tree.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;

public class Enemy : MonoBehaviour
{
    public BehaviorTree Ai { get { return m_Ai; } }

	[SerializeField]
	private BehaviorTree m_Ai;

	[SerializeField]
	private FlipAbstract m_FlipScript;

	[SerializeField]
	private TargetDetector m_TargetDetector;

	public FlipAbstract FlipScript{
		get{
			return m_FlipScript;
		}
	}

    public bool IsFacingRight
    {
        get
        {
            return (bool)m_Ai.GetVariable("facingRight").GetValue();
        }
        set
        {
            m_Ai.SetVariableValue("facingRight", value);
        }
    }

	Transform m_Transform;

    public Vector3 StartPosition { get { return m_StartPosition; } }
	private Vector3 m_StartPosition;

	void Awake(){
		m_Transform = transform;
	}

    void Start()
    {
        m_StartPosition = m_Transform.position;
    }

    public void FacePlayer(){
		Vector3 playerPosition = Player.Current.Transform.position;
		Vector3 enemyPosition = m_Transform.position;
        bool lookingRight = IsFacingRight;
		// Flips only when the player is on the side the enemy is not facing. An enemy at x 5
		// facing right with the player at x 2 flips and is set to face left; equal x never flips.
		if ((playerPosition.x < enemyPosition.x && lookingRight) || (playerPosition.x > enemyPosition.x && !lookingRight)){
			m_FlipScript.FlipX();
            IsFacingRight = !lookingRight;
		}
	}

    public void Reset()
    {
        m_Transform.position = m_StartPosition;
        m_TargetDetector.Reset();
        m_Ai.SetVariableValue("currentTarget", null);
        m_Ai.SetVariableValue("remainingAttackReloadTime", 0f);
        m_Ai.Restart();
    }
}
