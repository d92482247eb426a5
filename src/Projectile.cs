using System;
using UnityEngine;

/// <summary>
/// A projectile's flight settings and state, kept on its ProjectileAttack. ShootProjectile writes
/// facingRight, the angles and (with lockY) the curve settings, and the writes carry into later shots.
/// </summary>
[Serializable]
public class Projectile
{
    public float speed = 5f;
    public bool useFixedCurveHeight;
    public float fixedCurveHeight = 2f;
    /// <summary>
    /// Arc height per unit of distance when the height is not fixed.
    /// </summary>
    public float heightToDistanceRatio = 0.3f;
    /// <summary>
    /// Flies flat at the start height.
    /// </summary>
    public bool lockY;
    /// <summary>
    /// Pooled prefab shown at the aimed point during the flight; may be null.
    /// </summary>
    public GameObject groundMarker;
    /// <summary>
    /// Turned from startAngle to endAngle during the flight; the projectile itself when null.
    /// </summary>
    public Transform objectToRotate;
    public bool facingRight = true;
    public float startAngle;
    public float endAngle;
    /// <summary>
    /// Seconds the projectile stays after impact before going back to its pool.
    /// </summary>
    public float disappearDelay;
}
