using UnityEngine;

/// <summary>
/// Keeps the camera at an offset from its target (the golem by default), after the target moved.
/// </summary>
public class CameraFollow : MonoBehaviour
{
    public Transform target;
    public Vector3 offset = new Vector3(0f, 6f, -12f);

    private void Start()
    {
        if (target == null && Player.Current != null)
        {
            target = Player.Current.Transform;
        }
    }

    private void LateUpdate()
    {
        if (target != null)
        {
            transform.position = target.position + offset;
        }
    }
}
