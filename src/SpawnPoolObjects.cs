/*
 * Takes one instance from each prefab's pool and places it, either parented to targetParent or at
 * this object's position. This happens on enable when autoSpawn is set, or whenever Spawn is
 * called. Pools are fetched on the first Spawn and fetched again whenever PoolsObjects is
 * assigned.
 */
using UnityEngine;

public class SpawnPoolObjects : MonoBehaviour
{
    public bool autoSpawn = true;

    [SerializeField]
    private Transform targetParent;

    [SerializeField]
    private GameObject[] poolObjects;
    /// <summary>
    /// pools[i] belongs to poolObjects[i]; assigning through PoolsObjects rebuilds the pools so the
    /// two arrays keep matching.
    /// </summary>
    private Pool[] pools = new Pool[0];
    private Transform currentTransform;
    private bool needUpdatePools = true;

    public GameObject[] PoolsObjects
    {
        get { return poolObjects; }
        set
        {
            poolObjects = value;
            UpdatePools();
        }
    }

    private Transform CurrentTransform
    {
        // Returns transform while nothing has been cached yet.
        get { return currentTransform ?? transform; }
    }

    private void Awake()
    {
        currentTransform = transform;
    }

    public void Spawn()
    {
        if (needUpdatePools)
        {
            UpdatePools();
        }

        for (int i = 0; i < poolObjects.Length; i++)
        {
            GameObject poolObject = pools[i].GetObject();

            if (targetParent != null)
            {
                // Because worldPositionStays is false, the pooled object keeps its local position
                // and rotation under the new parent.
                poolObject.transform.SetParent(targetParent, false);
            }
            else
            {
                poolObject.transform.position = CurrentTransform.position;
            }

            // The object is activated only after it is placed, so it appears already in position.
            poolObject.SetActive(true);
        }
    }

    private void UpdatePools()
    {
        pools = new Pool[poolObjects.Length];

        for (int i = 0; i < poolObjects.Length; i++)
        {
            pools[i] = Pools.GetPool(poolObjects[i], true);
        }

        needUpdatePools = false;
    }

    private void OnEnable()
    {
        if (autoSpawn)
        {
            Spawn();
        }
    }
}
