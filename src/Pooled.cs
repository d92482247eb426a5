using UnityEngine;

/// <summary>
/// Marks an instance made by a Pool; the pool sets Pool when it makes it.
/// </summary>
public class Pooled : MonoBehaviour
{
    public Pool Pool { get; set; }

    public void SendBackToPool()
    {
        Pools.Send(gameObject);
    }
}
