using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The pool of one prefab. Instances are made on demand.
/// </summary>
public class Pool
{
    private readonly GameObject m_Prefab;
    private readonly List<GameObject> m_Free = new List<GameObject>();

    public Pool(GameObject prefab)
    {
        m_Prefab = prefab;
    }

    /// <summary>
    /// A free instance, activated, or a new one when none is free.
    /// </summary>
    public GameObject GetObject()
    {
        // Instances destroyed with their scene are forgotten.
        m_Free.RemoveAll(IsDestroyed);

        GameObject go;
        if (m_Free.Count > 0)
        {
            go = m_Free[m_Free.Count - 1];
            m_Free.RemoveAt(m_Free.Count - 1);
        }
        else
        {
            go = Object.Instantiate(m_Prefab);
            Pooled pooled = go.GetComponent<Pooled>();
            if (pooled == null)
            {
                pooled = go.AddComponent<Pooled>();
            }
            pooled.Pool = this;
        }
        go.SetActive(true);
        return go;
    }

    /// <summary>
    /// Deactivates the instance and makes it free again.
    /// </summary>
    public void PutObject(GameObject go)
    {
        go.SetActive(false);
        if (!m_Free.Contains(go))
        {
            m_Free.Add(go);
        }
    }

    private static bool IsDestroyed(GameObject go)
    {
        return go == null;
    }
}
