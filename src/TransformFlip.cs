using UnityEngine;

/// <summary>
/// Flips by mirroring the local scale x of its target (its own transform when none is set).
/// </summary>
public class TransformFlip : FlipAbstract
{
    public Transform target;

    public override void FlipX()
    {
        (target != null ? target : transform).FlipX();
    }
}
