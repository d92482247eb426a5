/*
 * Plays pooled copies of a particle prefab at a position and returns each copy to the pool once
 * its duration has passed. Awake fetches the pool once. Each Play call takes an instance, tracks
 * it in playingParticles and starts a coroutine that sends it back. StopAll, which also runs on
 * disable, returns every tracked instance at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ParticleSystemPlayer : MonoBehaviour
{
    #region Inspector
    [SerializeField]
    private ParticleSystem fxPrefab;

    public bool autoPlay;
    #endregion

    private List<ParticleSystem> playingParticles;
    private Pool fxPrefabPool;
    private Transform cacheTransform;

    #region Unity methods
    private void Awake()
    {
        playingParticles = new List<ParticleSystem>();

        // Without a prefab there is no pool, and Play returns without doing anything.
        if (fxPrefab != null)
        {
            fxPrefabPool = Pools.GetPool(fxPrefab.gameObject, true);
        }
        
        cacheTransform = transform;
    }

    /// <summary>
    /// OnEnable runs after Awake on this component, so the pool and cached transform already exist
    /// when autoPlay calls Play.
    /// </summary>
    private void OnEnable()
    {
        if (autoPlay)
        {
            Play();
        }
    }
    #endregion
    
    public void Play()
    {
        Play(cacheTransform.position);
    }

    public void Play(Vector3 worldPosition)
    {
        if (fxPrefabPool == null)
        {
            return;
        }
        
        GameObject particleGameObject = fxPrefabPool.GetObject();
        particleGameObject.transform.position = worldPosition;

        ParticleSystem particleSystem = particleGameObject.GetComponent<ParticleSystem>();

        playingParticles.Add(particleSystem);

        particleSystem.Play();

        StartCoroutine(StopDelayed(particleSystem));
    }

    private IEnumerator StopDelayed(ParticleSystem particleSystem)
    {
        // The wait uses the system's duration in scaled time, so a slowed or paused game delays
        // the return.
        yield return new WaitForSeconds(particleSystem.duration);

        playingParticles.Remove(particleSystem);

        Pools.Send(particleSystem.gameObject, true);
    }
    
    public void StopAll()
    {
        // The pending returns stop too, so a copy played again is not sent back early.
        StopAllCoroutines();
        // Entries that Unity reports as null, such as destroyed instances, are skipped.
        for (int i = 0; i < playingParticles.Count; i++)
        {
            if (playingParticles[i] != null)
            {
                Pools.Send(playingParticles[i].gameObject, true);
            }
        }
        
        playingParticles.Clear();
    }

    /// <summary>
    /// Disabling the player sends every playing copy back to the pool.
    /// </summary>
    private void OnDisable()
    {
        StopAll();
    }
}
