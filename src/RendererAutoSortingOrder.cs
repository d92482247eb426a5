/*
 * Sets a renderer's sorting order from a transform's world z, so objects with lower z draw on top.
 * The reference is zReferenceTransform if set, else this object.
 */
using UnityEngine;

[RequireComponent(typeof(Renderer))]
public class RendererAutoSortingOrder : MonoBehaviour
{
    public const float ZSortingFactor = 100f;

    public Transform zReferenceTransform;

    private Renderer _renderer;
    private Transform _transform;
    private int _originalOrder;

    public bool sortOnce;

    private void Awake()
    {
        _transform = zReferenceTransform != null ? zReferenceTransform : transform;
        _renderer = GetComponent<Renderer>();
        _originalOrder = _renderer.sortingOrder;

        // With sortOnce the order is set once and the component is disabled, so Update stops
        // running.
        if (sortOnce)
        {
            Update();
            enabled = false;
        }
    }

    void Update()
    {
        // A z of 0.25 gives -25 added to the starting order; the factor of 100 keeps z steps of
        // 0.01 distinct.
        _renderer.sortingOrder = - Mathf.RoundToInt(_transform.position.z * ZSortingFactor) + _originalOrder;
    }
}
