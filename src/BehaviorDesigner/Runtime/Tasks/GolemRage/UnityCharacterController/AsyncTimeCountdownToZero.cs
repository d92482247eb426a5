/*
 * Starts a coroutine that drains a shared float by frame time until it reaches zero. The task
 * returns Success on every tick without waiting for the drain to finish. The running flag stops a
 * second coroutine from starting while one is still lowering the same value.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

namespace BehaviorDesigner.Runtime.Tasks.GolemRage.UnityCharacterController
{
    [TaskCategory("GolemRage")]
    [TaskDescription("Use a float time value and decrement it asynchronously until zero is reached")]
    public class AsyncTimeCountdownToZero : Action
    {
        [Tooltip("Float variable")]
        public SharedFloat floatVariable; // float variable
        /// <summary>
        /// Set just before the coroutine starts and cleared only when the coroutine ends. A value
        /// of zero or less never starts one.
        /// </summary>
        private bool running = false;

        public override void OnStart()
        {
            
        }

        public override TaskStatus OnUpdate()
        {
            if (!running)
            {
                // Only starts coroutine if countdown has a positive value
                if (floatVariable.Value > 0) 
                {
                    running = true;
                    StartCoroutine(CountdownCo());
                }
            }

            return TaskStatus.Success;
        }

        private IEnumerator CountdownCo()
        {
            while (floatVariable.Value > 0)
            {
                floatVariable.Value -= Time.deltaTime; // Subtracts elapsed seconds from float variable
                // Yielding 0 resumes on the next frame, so exactly one deltaTime is taken off per
                // frame.
                yield return 0;
            }

            // The last subtraction can leave a small negative value, which is reset to zero here.
            floatVariable.Value = 0; // Forces zero value when loop is finished
            running = false;
        }

        public override void OnReset()
        {
            base.OnReset();
        }

        public override void OnEnd()
        {
            base.OnEnd();
        }
    }

}
