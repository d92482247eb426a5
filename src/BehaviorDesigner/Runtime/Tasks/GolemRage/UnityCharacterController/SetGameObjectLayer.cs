/*
 * Moves a GameObject onto the layer given by name, in one tick that always succeeds.
 */
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks.GolemRage.UnityCharacterController
{
    [TaskCategory("GolemRage")]
    [TaskDescription("Set a gameObject layer")]
    public class SetGameObjectLayer : Action
    {
        [Tooltip("GameObject")]
        public GameObject obj;
        [Tooltip("layer")]
        public string layer;

        public override void OnStart()
        {
        }

        public override TaskStatus OnUpdate()
        {
            // Only this object changes layer; its children keep their own layers.
            obj.layer = LayerMask.NameToLayer(layer);
        
            return TaskStatus.Success;
        }

        public override void OnReset()
        {
        }
    }
}
