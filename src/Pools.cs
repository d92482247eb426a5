using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Registry of GameObject pools, one per prefab.
/// </summary>
public static class Pools
{
    private static readonly Dictionary<GameObject, Pool> s_Pools = new Dictionary<GameObject, Pool>();

    /// <summary>
    /// Returns the prefab's pool; with createIfMissing false, null when it has none yet.
    /// </summary>
    public static Pool GetPool(GameObject prefab, bool createIfMissing)
    {
        Pool pool;
        if (!s_Pools.TryGetValue(prefab, out pool) && createIfMissing)
        {
            pool = new Pool(prefab);
            s_Pools[prefab] = pool;
        }
        return pool;
    }

    /// <summary>
    /// An active instance of the prefab.
    /// </summary>
    public static GameObject GetFromPool(GameObject prefab)
    {
        return GetPool(prefab, true).GetObject();
    }

    /// <summary>
    /// Deactivates the instance and gives it back to the pool that made it. With resetParent it
    /// also leaves the parent a spawner gave it (SpawnPoolObjects), so it outlives that parent.
    /// </summary>
    public static void Send(GameObject go, bool resetParent = false)
    {
        if (resetParent)
        {
            go.transform.SetParent(null, false);
        }
        Pooled pooled = go.GetComponent<Pooled>();
        if (pooled != null && pooled.Pool != null)
        {
            pooled.Pool.PutObject(go);
        }
        else
        {
            go.SetActive(false);
        }
    }
}
