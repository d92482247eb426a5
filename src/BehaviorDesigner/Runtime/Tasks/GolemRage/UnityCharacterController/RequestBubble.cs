/*
 * Asks BubbleManager to show a bubble item anchored to an entity's transform, with an offset,
 * delay and enemy type, then returns Success.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

namespace BehaviorDesigner.Runtime.Tasks.GolemRage.UnityCharacterController
{
    [TaskCategory("GolemRage")]
    [TaskDescription("Request bubble to display")]
    public class RequestBubble : Action
    {
        [Tooltip("Entity")]
        public SharedGameObject entity;

        [Tooltip("Bubble Item")]
        public BubbleItem bubbleItem;

        [Tooltip("Bubble Offset")]
        public Vector3 bubbleOffset;

        [Tooltip("Enemy Type")]
        public BubbleEnemyType enemyType;

        [Tooltip("Delay")]
        public float delay;

        
        public override TaskStatus OnUpdate()
        {
            // Without a bubble item nothing is requested, but the task still returns Success.
            if (bubbleItem != null)
            {
                BubbleManager.RequestBubble(bubbleItem, new BubbleSettings(entity.Value.transform, bubbleOffset, delay, enemyType));
            }
            return TaskStatus.Success;
        }

    }
}
