using UnityEngine;

/// <summary>
/// Keeps the point at pivotOffset (local) in place while the object turns around its X axis, by
/// moving its local position to match the rotation.
/// </summary>
public class AdjustPositionWithXRotation : MonoBehaviour
{
    public Vector3 pivotOffset;

    private Vector3 m_BasePosition;

    private void Awake()
    {
        m_BasePosition = transform.localPosition;
    }

    private void LateUpdate()
    {
        Quaternion rotation = Quaternion.Euler(transform.localEulerAngles.x, 0f, 0f);
        transform.localPosition = m_BasePosition + pivotOffset - rotation * pivotOffset;
    }
}
