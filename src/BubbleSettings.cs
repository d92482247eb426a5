using UnityEngine;

/// <summary>
/// Where, when and for whom a bubble is shown.
/// </summary>
public struct BubbleSettings
{
    public Transform anchor;
    public Vector3 offset;
    public float delay;
    public BubbleEnemyType type;

    public BubbleSettings(Transform anchor, Vector3 offset, float delay, BubbleEnemyType type)
    {
        this.anchor = anchor;
        this.offset = offset;
        this.delay = delay;
        this.type = type;
    }
}
