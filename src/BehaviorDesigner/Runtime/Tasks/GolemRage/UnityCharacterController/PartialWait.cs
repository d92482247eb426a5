/*
 * Waits for a partial duration, then takes the time actually spent off a shared total wait,
 * clamped at zero, and returns Success. Pausing moves the start time forward by the paused span,
 * so a pause counts neither toward the wait nor toward the amount taken off.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

namespace BehaviorDesigner.Runtime.Tasks.GolemRage.UnityCharacterController
{
    [TaskCategory("GolemRage")]
    [TaskDescription("Wait and remove a partial amount of time from total wait value")]
    public class PartialWait : Action
    {
        [Tooltip("Total wait")]
        public SharedFloat totalWait;

        [Tooltip("Partial wait")]
        public SharedFloat partialWait;

        private float waitDuration = 0.0f;
        private float startTime = 0.0f;
        /// <summary>
        /// The time of the last pause, used only when the task resumes.
        /// </summary>
        private float pauseTime = 0.0f;

        // Called when the task is enabled and will run the action.
        public override void OnStart()
        {
            startTime = Time.time;
            waitDuration = partialWait.Value;
        }

        // Called every frame while the task is running.
        public override TaskStatus OnUpdate()
        {
            // The strict comparison means the task succeeds only after the deadline has passed,
            // not on the frame it is reached.
            if (startTime + waitDuration < Time.time)
            {
                // Elapsed time is at least the partial wait and can run past it by up to a frame.
                // Example: total 5 and partial 2, finishing at 2.02 s, leaves 2.98.
                totalWait.Value -= Time.time - startTime;
                if (totalWait.Value < 0)
                {
                    totalWait.Value = 0;
                }
                return TaskStatus.Success;
            }
            return TaskStatus.Running;
        }

        // Pause the task if paused is true, otherwise un-pause it.
        public override void OnPause(bool paused)
        {
            if (paused) {
                pauseTime = Time.time;
            } else {
                // Moving startTime forward both extends the deadline and leaves the pause out of
                // the amount taken off totalWait.
                startTime += (Time.time - pauseTime);
            }
        }

        public override void OnReset()
        {
        }
    }

}
