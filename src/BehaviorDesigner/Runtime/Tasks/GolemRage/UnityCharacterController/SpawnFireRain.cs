/*
 * Takes a FireRain instance from the pool, places it at the cast origin's position and points it
 * at the target, succeeding in one tick.
 */
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks.GolemRage.UnityCharacterController
{
    [TaskCategory("GolemRage")]
    [TaskDescription("Spawns a MageVolcano's FireRain")]
    public class SpawnFireRain: Action
    {
        public SharedGameObject castOrigin;
        public SharedGameObject target;
        public SharedGameObject fireRainPrefab;

        public override void OnStart()
        {
        }

        public override TaskStatus OnUpdate()
        {
            Vector3 pos = castOrigin.Value.transform.position;
            GameObject fireRainInstance = Pools.GetFromPool(fireRainPrefab.Value);
            fireRainInstance.transform.position = pos;
            // The pooled object must carry a FireRain component; its rotation is left for
            // LookAtTarget to set rather than being reset here.
            FireRain fireRain = fireRainInstance.GetComponent<FireRain>();
            fireRain.LookAtTarget(target.Value);

            return TaskStatus.Success;
        }

        public override void OnReset()
        {
        }
    }
}
