/*
 * Tilts a hooked toy toward its horizontal direction of travel by comparing the average of its
 * recent x positions before and after each physics step.
 */
using UnityEngine;
using System.Collections.Generic;

public class KMHookedObject : MonoBehaviour
{
    private Vector3 _initialUp;
    private Transform _cachedTransform;
    /// <summary>
    /// Holds at most the five latest x positions; the oldest is dropped first.
    /// </summary>
    private List<float> _lastPositions = new List<float>();

    private void Awake()
    {
        _cachedTransform = transform;
    }

    private void Start()
    {
        _initialUp = transform.up;
    }

    private void FixedUpdate()
    {
        // count average last positions
        float lastPositionsTotal = 0;
        foreach (float x in _lastPositions)
        {
            lastPositionsTotal += x;
        }
        if (_lastPositions.Count > 0)
        {
            lastPositionsTotal /= _lastPositions.Count;
        }

        _lastPositions.Add(transform.transform.position.x);
        if (_lastPositions.Count > 5)
        {
            _lastPositions.RemoveAt(0);
        }
        
        float currentPositionsTotal = 0;
        foreach (float x in _lastPositions)
        {
            currentPositionsTotal += x;
        }
        if (_lastPositions.Count > 0)
        {
            currentPositionsTotal /= _lastPositions.Count;
        }

        float deltaX = currentPositionsTotal - lastPositionsTotal;
        Quaternion newDirection = Quaternion.identity;
        // The up vector leans one unit right when the average moved right and one unit left when
        // it moved left. It stays at the start-up direction when the two averages are equal. For
        // example, averages of 1.0 and then 1.2 give a sign of +1.
        newDirection = Quaternion.LookRotation(_cachedTransform.forward, _initialUp + Vector3.right * System.Math.Sign(deltaX));
        // Blending 5% of the way in each step makes the tilt ease in instead of snapping.
        _cachedTransform.rotation = Quaternion.Slerp(_cachedTransform.rotation, newDirection, 0.05f);
    }
}
