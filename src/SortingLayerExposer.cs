/*
 * Applies the sorting layer name and order set in the inspector to this object's MeshRenderer
 * once, in Awake.
 */
using UnityEngine;

public class SortingLayerExposer: MonoBehaviour
{
    public string sortingLayer = "Default";
    public int sortingOrder = 0;

    void Awake()
    {
        var renderer = GetComponent<MeshRenderer>();
        renderer.sortingLayerName = sortingLayer;
        renderer.sortingOrder = sortingOrder;
    }
}
