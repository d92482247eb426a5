using UnityEngine;

/// <summary>
/// Faces a character left or right.
/// </summary>
public abstract class FlipAbstract : MonoBehaviour
{
    public abstract void FlipX();
}
