/*
 * Takes an instance of a prefab from the pool and places it at a shared position with the stored
 * rotation, succeeding in one tick. A derived task can change spawnPosition or spawnRotation
 * before calling this OnUpdate.
 */
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks.GolemRage.UnityCharacterController
{
    [TaskCategory("GolemRage")]
    [TaskDescription("Spawns an object at the specified position")]
    public class SpawnObject: Action
    {
        [Tooltip("objectToSpawn")]
        public SharedGameObject objectToSpawn;
        [Tooltip("spawnPosition")]
        public SharedVector3 spawnPosition;

        protected GameObject objInstance;
        /// <summary>
        /// Stays identity unless a derived task changes it, so a plain spawn faces the world axes
        /// whatever the prefab's own rotation.
        /// </summary>
        protected Quaternion spawnRotation = Quaternion.identity;

        public override void OnStart()
        {
        }

        public override TaskStatus OnUpdate()
        {
            GameObject spawnedInstance = Pools.GetFromPool(objectToSpawn.Value);
            Transform transformObj = spawnedInstance.transform;
            transformObj.position = spawnPosition.Value;
            transformObj.rotation = spawnRotation;
        
            return TaskStatus.Success;
        }

        public override void OnReset()
        {
        }
    }
}
