using System.Collections;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// The raining part of FireRain: the waves drop pooled fireballs over areaOfEffect around
/// startFallTransform, and a falling fireball that reaches the golem burns it.
/// </summary>
public partial class FireRain
{
    /// <summary>
    /// Fireballs each wave drops, one every nextFireballDelay.
    /// </summary>
    public int fireballsPerWave = 5;

    public float burnDamage = 5f;

    /// <summary>
    /// Distance from the golem's position within which a fireball burns it.
    /// </summary>
    public float burnRadius = 1f;

    private IEnumerator StartFireRainCoroutine()
    {
        firing = true;
        for (int w = 0; w < waves.Length; w++)
        {
            if (w > 0)
            {
                yield return new WaitForSeconds(waves[w - 1].nextWaveDelay);
            }
            for (int i = 0; i < fireballsPerWave; i++)
            {
                yield return new WaitForSeconds(waves[w].nextFireballDelay);
                DropFireball();
            }
        }
        firing = false;
        fireRainCoroutine = null;
    }

    /// <summary>
    /// Places a pooled fireball at startFallTransform's height above a random point of the area;
    /// the point is skipped when no NavMesh lies within fireballMaxDistanceNavMesh.
    /// </summary>
    private void DropFireball()
    {
        float angle = Random.Range(0f, 2f * Mathf.PI);
        float radius = areaOfEffect * Mathf.Sqrt(Random.Range(0f, 1f));
        Vector3 start = startFallTransform.position;
        Vector3 ground = new Vector3(start.x + (float)System.Math.Cos(angle) * radius, cacheTransform.position.y, start.z + (float)System.Math.Sin(angle) * radius);
        NavMeshHit hit;
        if (!NavMesh.SamplePosition(ground, out hit, fireballMaxDistanceNavMesh, NavMesh.AllAreas))
        {
            return;
        }
        GameObject fireball = fireballPool.GetObject();
        fireball.transform.position = new Vector3(hit.position.x, start.y, hit.position.z);
        fireballsFalling.Add(fireball.transform);
    }

    private void LateUpdate()
    {
        Player player = Player.Current;
        Health health = player != null ? player.GetComponent<Health>() : null;
        // A dead golem is not burnt any more.
        if (player == null || (health != null && health.CurrentHealth <= 0))
        {
            return;
        }
        Vector3 golemPosition = player.Transform.position;
        for (int i = fireballsFalling.Count - 1; i >= 0; i--)
        {
            Transform fireball = fireballsFalling[i];
            if (Vector3.Distance(fireball.position, golemPosition) > burnRadius)
            {
                continue;
            }
            if (health != null)
            {
                health.AddAmount(-burnDamage);
            }
            StatsTracker.OnBurned();
            PlayDestroyFireballFX(fireball);
            fireballsFalling.RemoveAt(i);
            fireballPool.PutObject(fireball.gameObject);
        }
    }
}
