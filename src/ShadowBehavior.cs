using UnityEngine;

/// <summary>
/// A drop shadow: keeps its own height and follows its caster in x and z, shifted by offsetPosX.
/// </summary>
public class ShadowBehavior : MonoBehaviour
{
    public Transform caster;

    public float offsetPosX;

    private void LateUpdate()
    {
        Vector3 position = caster.position;
        position.x += offsetPosX;
        position.y = transform.position.y;
        transform.position = position;
    }
}
