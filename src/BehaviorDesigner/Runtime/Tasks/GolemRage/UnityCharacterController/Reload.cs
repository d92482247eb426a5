/*
 * Sets a shared reloading flag and starts a coroutine that clears it after the reload time,
 * returning Success at once either way. While the flag is true, later ticks start no new
 * coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

namespace BehaviorDesigner.Runtime.Tasks.GolemRage.UnityCharacterController
{
    [TaskCategory("GolemRage")]
    [TaskDescription("Sets reload variable immediately to true, then false after reload time is over")]
    public class Reload : Action
    {
        [Tooltip("Reload variable")]
        public SharedBool reloading;
        [Tooltip("ReloadTime")]
        public SharedFloat reloadTime;

        public override void OnStart()
        {
        }

        public override TaskStatus OnUpdate()
        {
            // If the flag is already true, nothing happens, so a reload in progress is not
            // restarted.
            if (!reloading.Value)
            {
                reloading.Value = true;
                StartCoroutine(ReloadCoroutine());
            }
            return TaskStatus.Success;
            
        }

        IEnumerator ReloadCoroutine()
        {
            // reloadTime is read once when the coroutine starts. WaitForSeconds counts scaled
            // time.
            yield return new WaitForSeconds(reloadTime.Value);
            reloading.Value = false;
        }

        public override void OnReset()
        {
        }       
    }
}
