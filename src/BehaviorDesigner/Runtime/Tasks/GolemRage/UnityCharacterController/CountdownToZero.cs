/*
 * Lowers a shared float by the frame's deltaTime once per tick. It returns Running while the value
 * is positive and Success once the value is clamped to zero.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

namespace BehaviorDesigner.Runtime.Tasks.GolemRage.UnityCharacterController
{
    [TaskCategory("GolemRage")]
    [TaskDescription("Use a float time value and decrement it asynchronously until zero is reached")]
    public class CountdownToZero : Action
    {
        [Tooltip("Float variable")]
        public SharedFloat floatVariable; // float variable

        public override void OnStart()
        {
        }

        public override TaskStatus OnUpdate()
        {
            // The loop body returns on its first pass, so each tick takes off exactly one
            // deltaTime. Example: 0.5 at 60 fps lasts about 30 ticks.
            while (floatVariable.Value > 0)
            {
                floatVariable.Value -= Time.deltaTime; // Subtracts elapsed seconds from float variable
                return TaskStatus.Running;
            }

            floatVariable.Value = 0; // Forces zero value when loop is finished
            return TaskStatus.Success;
        }

        public override void OnReset()
        {
            base.OnReset();
            // Reset clears the shared value, so any countdown in progress is dropped.
            floatVariable.Value = 0;
        }

        public override void OnEnd()
        {
            base.OnEnd();
        }
    }

}
