using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks.GolemRage.UnityCharacterController
{
    [TaskCategory("GolemRage")]
    [TaskDescription("Show captureQuakeFX")]
    public class ShowCaptureQuakeFX : Action
    {
        [Tooltip("Prefab")]
        public SharedGameObject fxPrefab;

        public SharedTransform destinationTransform;

        public override TaskStatus OnUpdate()
        {
            // fxPrefab's pooled instance copies both position and rotation of
            // destinationTransform; fxPrefab and destinationTransform must be set.
            GameObject fxInstance = Pools.GetFromPool(fxPrefab.Value);
            fxInstance.transform.position = destinationTransform.Value.position;
            fxInstance.transform.rotation = destinationTransform.Value.rotation;

            return TaskStatus.Success;
        }

    }
}
