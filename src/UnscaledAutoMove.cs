using UnityEngine;

/// <summary>
/// Moves its transform along direction at speed in unscaled time while enabled (the golem after the
/// level end). Leave it disabled in the scene.
/// </summary>
public class UnscaledAutoMove : MonoBehaviour
{
    public float speed = 5f;
    public Vector3 direction = Vector3.right;

    private void Update()
    {
        transform.position += direction * (speed * Time.unscaledDeltaTime);
    }
}
