using UnityEngine;

public class PhysicalSizeScaling : MonoBehaviour
{
    #region Inspector
    public int referenceDpi;
    #endregion

    #region Unity methods
    void Start()
    {
        // Only ever shrinks: 160 dpi against a reference of 320 halves the scale, while denser
        // screens, and screens that report no dpi (0), keep 1.
        var scale = Screen.dpi > 0 ? Mathf.Min(Screen.dpi / referenceDpi, 1f) : 1f;
        transform.localScale *= scale;
    }
    #endregion
}
