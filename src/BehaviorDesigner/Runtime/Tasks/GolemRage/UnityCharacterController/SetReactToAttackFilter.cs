/*
 * Hands a ReactToAttack component the ReactToAttackFilter found on a shared GameObject, in one
 * tick that always succeeds.
 */
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks.GolemRage.UnityCharacterController
{
    [TaskCategory("GolemRage")]
    [TaskDescription("Set a react to attack filter")]
    public class SetReactToAttackFilter : Action
    {
        [Tooltip("GameObject")]
        public ReactToAttack reactToAttack;
        [Tooltip("filter obj")]
        public SharedGameObject filterObj;

        private ReactToAttackFilter filter;

        public override void OnStart()
        {
            // Looked up only while no filter is cached, and never cleared afterwards. If the
            // shared object is unset or lacks the component, filter stays null and OnUpdate writes
            // null onto reactToAttack.
            if (filter == null && filterObj != null && filterObj.Value != null) {
                filter = filterObj.Value.GetComponent<ReactToAttackFilter>();
            }
        }

        public override TaskStatus OnUpdate()
        {
            reactToAttack.filter = filter;
        
            return TaskStatus.Success;
        }

        public override void OnReset()
        {
        }
    }
}
