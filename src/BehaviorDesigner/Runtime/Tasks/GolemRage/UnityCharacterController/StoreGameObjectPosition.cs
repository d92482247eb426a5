/*
 * Copies a shared GameObject's world position into a shared Vector3 in one tick that always
 * succeeds. Later tasks then read a fixed snapshot while the object keeps moving.
 */
using System;

using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks.GolemRage.UnityCharacterController
{
    [TaskCategory("GolemRage")]
    [TaskDescription("Store a gameObject position into a SharedVector3")]
    public class StoreGameObjectPosition : Action
    {
        [Tooltip("GameObject")]
        public SharedGameObject obj;
        [Tooltip("Vector3 destination")]
        public SharedVector3 targetVector;

        public override void OnStart()
        {
        }

        public override TaskStatus OnUpdate()
        {
            // transform.position is in world space, not relative to the parent.
            targetVector.Value = obj.Value.transform.position;
            return TaskStatus.Success;
        }

        public override void OnReset()
        {
        }
    }
}
