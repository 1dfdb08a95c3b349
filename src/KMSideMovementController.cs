/*
 * Turns device tilt into a smoothed side-movement value by averaging recent accelerometer x
 * readings in each physics step.
 */
using UnityEngine;
using System.Collections.Generic;

public class KMSideMovementController : MonoBehaviour
{
    private float _sideMovement;
    private List<float> _positions = new List<float>();

    public float sideMovement
    {
        get { return _sideMovement; }
    }
    
    public void ResetController()
    {
        _sideMovement = 0;
    }

    private void FixedUpdate()
    {
        float accX = Input.acceleration.x;
        // Readings under 0.1 in magnitude count as zero, so small tremors do not steer.
        if (Mathf.Abs(accX) < 0.1f)
        {
            accX = 0;
        }
        _positions.Add(accX);
        // Removing at a count of five keeps four samples; for example, readings of 0, 0.2, 0.4 and
        // 0.6 average to 0.3.
        if (_positions.Count == 5)
        {
            _positions.RemoveAt(0);
        }
        _sideMovement = 0;
        foreach (float p in _positions)
        {
            _sideMovement += p;
        }
        if (_positions.Count > 0)
        {
            _sideMovement /= (float)_positions.Count;
        }
    }
}
