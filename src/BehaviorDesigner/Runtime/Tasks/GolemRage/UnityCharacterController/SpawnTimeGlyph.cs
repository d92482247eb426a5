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
            Vector3 givenPos = spawnPos;
            spawnPos.x += offsetX.Value;
            spawnPos.y = 0.1f;
            // Written into the shared variable for the spawn only, then given back, so repeated runs
            // spawn at the same offset: x 2 with offset 1.5 gives 3.5 each time.
            spawnPosition.Value = spawnPos;
            TaskStatus status = base.OnUpdate();
            spawnPosition.Value = givenPos;
            return status;
        }

        public override void OnReset()
        {
        }
    }
}
