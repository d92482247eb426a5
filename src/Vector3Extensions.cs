/*
 * Vector3 helpers for the largest component and approximate equality.
 */
using UnityEngine;

public static class Vector3Extensions
{
    public static float HighestValue(this Vector3 vector3)
    {
        return Mathf.Max(Mathf.Max(vector3.x, vector3.y), vector3.z);
    }

    public static bool IsCloseTo(this Vector3 vector3, Vector3 other, float deltaAllowed = 0.01f)
    {
        // deltaAllowed bounds the squared distance, so the default of 0.01 accepts points less
        // than 0.1 apart.
        return Vector3.SqrMagnitude(vector3 - other) < deltaAllowed;
    }
}
