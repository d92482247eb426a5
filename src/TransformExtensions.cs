/*
 * Transform helpers for hierarchy paths and mirroring by a negative x scale.
 */
using UnityEngine;

public static class TransformExtensions
{
    public static string GetPath(this Transform current) //returns hierarchy path
    {
        // Recurses up to the root, so a child B of root A gives "/A/B".
        if (current.parent == null)
            return "/" + current.name;
        return current.parent.GetPath() + "/" + current.name;
    }

    public static void FlipX(this Transform transform)
    {
        Vector3 localScale = transform.localScale;
        // Negating the local x scale mirrors the object, and a second call restores it.
        localScale.x *= -1.0f;
        transform.localScale = localScale;
    }

    public static bool IsFlipped(this Transform transform)
    {
        // lossyScale includes the parents' scales, so two flipped levels cancel out.
        return transform.lossyScale.x < 0.0f;
    }
}
