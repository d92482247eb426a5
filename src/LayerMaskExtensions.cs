/*
 * Bit tests and conversions for LayerMask values.
 */
using UnityEngine;

public static class LayerMaskExtensions
{
    public static bool IsInMask(this LayerMask layerMask, int layer)
    {
        // OR-ing in the layer's bit leaves the mask unchanged only when that bit is already set:
        // mask 10 with layer 3 adds 8 and stays 10, so the result is true.
        return layerMask == (layerMask | (1 << layer));
    }

    public static int GetLayerValue(this LayerMask layerMask)
    {
        // Truncated base-2 log of the raw value, e.g. 6 gives 2.
        return (int)(Mathf.Log(layerMask.value) / Mathf.Log(2f));
    }
}
