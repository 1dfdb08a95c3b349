/*
 * Draws a vertical rope segment from this object's position up to the water surface, at z -1 on a
 * fixed render queue. When the object is above the surface, both ends coincide, and OnDisable
 * collapses the line to the origin.
 */
using UnityEngine;

public class KMLowerRope : MonoBehaviour
{
    private LineRenderer _cachedRenderer;
    private Transform _cachedTransform;
    public int queue = 4000;
    
    private void Awake()
    {
        _cachedRenderer = GetComponent<LineRenderer>();
        _cachedTransform = GetComponent<Transform>();
    }

    private void Update()
    {
        _cachedRenderer.material.renderQueue = queue;
        // The top point is the higher of the object's y and the surface y. For example, an object
        // at y -3 with the surface at 2 draws from 2 down to -3.
        _cachedRenderer.SetPosition(0, new Vector3(_cachedTransform.position.x, Mathf.Max(_cachedTransform.position.y, KMWater.instance.WaterSurface()), -1f));
        _cachedRenderer.SetPosition(1, new Vector3(_cachedTransform.position.x, _cachedTransform.position.y, -1f));
    }

    private void OnDisable()
    {
        _cachedRenderer.SetPosition(0, Vector3.zero);
        _cachedRenderer.SetPosition(1, Vector3.zero);
    }
}
