/*
 * Keeps a renderer's sorting order at a fixed offset from a reference renderer's order.
 */
using UnityEngine;

[RequireComponent(typeof (Renderer))]
public class RendererOrderRelative : MonoBehaviour
{
    private Renderer _renderer;

    public Renderer reference;

    public int offset;

    public bool autoOffset;

    public bool sortOnce;

    private void Awake()
    {
        _renderer = GetComponent<Renderer>();

        if (autoOffset)
        {
            // autoOffset uses local z times the same factor of 100, so a local z of 0.05 gives an
            // offset of 5.
            offset = Mathf.RoundToInt(transform.localPosition.z * RendererAutoSortingOrder.ZSortingFactor);
        }

        // sortOnce copies the reference's order only once, as it stands at Awake.
        if (sortOnce)
        {
            Update();
            enabled = false;
        }
    }

    void Update()
    {
        _renderer.sortingOrder = reference.sortingOrder + offset;
    }
}
