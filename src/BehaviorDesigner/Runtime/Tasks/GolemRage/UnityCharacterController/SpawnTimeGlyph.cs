using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks.GolemRage.UnityCharacterController
{
    [TaskCategory("GolemRage")]
    [TaskDescription("Spawns a MageTemps Time glyph")]
    public class SpawnTimeGlyph : SpawnObject
    {
        public SharedFloat offsetX;

        public override void OnStart()
        {
        }

        public override TaskStatus OnUpdate()
        {
            Vector3 spawnPos = spawnPosition.Value;
            spawnPos.x += offsetX.Value;
            spawnPos.y = 0.1f;
            // Written back into the shared variable, so repeated runs add the offset again: x 2
            // with offset 1.5 gives 3.5, then 5.
            spawnPosition.Value = spawnPos;
        
            return base.OnUpdate();
        }

        public override void OnReset()
        {
        }
    }
}
