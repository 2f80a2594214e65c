/*
 * Applies the configured sorting layer name and order to this object's Renderer on Awake, and on
 * demand from the component's context menu.
 */
using UnityEngine;

public class RendererSortingLayer : MonoBehaviour
{
    public string sortingLayer;
    public int orderInLayer;

    private void Awake()
    {
        SetSortingLayer();
    }

    [ContextMenu("Update sorting Layer settings")]
    private void UpdateSortingLayerSettings()
    {
        SetSortingLayer();
    }

    private void SetSortingLayer()
    {
        Renderer _renderer = GetComponent<Renderer>();
        _renderer.sortingLayerName = sortingLayer;
        _renderer.sortingOrder = orderInLayer;
    }
}
