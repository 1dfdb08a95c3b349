/*
 * Draws the rope from a start point captured once in Awake to the line mount, at z -1 on a fixed
 * render queue. The mount end is clamped so it never goes below the water surface, and OnDisable
 * collapses both points to the origin.
 */
using UnityEngine;

public class KMRope : MonoBehaviour {
    private LineRenderer _cachedRenderer;
    public Transform _startPositionTransform;
    private Vector2 _startPosition;
    public Transform _lineMount;

    public int queue = 3000;
    
    private void Awake()
    {
        _cachedRenderer = GetComponent<LineRenderer>();
        // Captured once, so moving the start transform later does not move the rope's anchor.
        _startPosition = _startPositionTransform.position;
    }

    private void Update()
    {
        _cachedRenderer.material.renderQueue = queue;
        Vector3 _position = _startPosition;
        _position.z = -1f;
        _cachedRenderer.SetPosition(0, _position);
        // The end y is the higher of the mount's y and the surface; for example, a mount at y -4
        // with the surface at 1 ends the line at y 1.
        _cachedRenderer.SetPosition(1, new Vector3(_lineMount.position.x, Mathf.Max(_lineMount.position.y, KMWater.instance.WaterSurface()), -1f));
    }

    private void OnDisable() {
        _cachedRenderer.SetPosition(0, Vector3.zero);
        _cachedRenderer.SetPosition(1, Vector3.zero);
    }
}
