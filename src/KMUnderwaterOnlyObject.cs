/*
 * Destroys its object on the first physics step where it is above the water surface. It first
 * raises an event carrying itself, and the water is looked up once in Awake.
 */
using UnityEngine;

public class KMUnderwaterOnlyObject : MonoBehaviour
{
    public delegate void KMUnderwaterOnlyObject_MovedOverSurface(KMUnderwaterOnlyObject thisObject);
    public event KMUnderwaterOnlyObject_MovedOverSurface event_KMUnderwaterOnlyObject_MovedOverSurface;

    private Transform _cachedTransform;
    private KMWater _cachedWater;

    void Awake()
    {
        _cachedTransform = transform;
        _cachedWater = KMWater.instance;
    }

    void FixedUpdate()
    {
        if (_cachedTransform.position.y > _cachedWater.WaterSurface())
        {
            if (event_KMUnderwaterOnlyObject_MovedOverSurface != null)
            {
                event_KMUnderwaterOnlyObject_MovedOverSurface(this);
            }
            Destroy(gameObject);
        }
    }
}
