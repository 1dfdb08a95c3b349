/*
 * Eases a toy's rotation each physics step at a random rate between 0.05 and 0.2, chosen once in
 * Awake.
 */
using UnityEngine;

public class KMHookekToy : MonoBehaviour
{
    private Vector3 _initialUp;
    private float _lastXPosition;
    private Transform _cachedTransform;
    private float _randomDrag;

    private void Awake()
    {
        _cachedTransform = transform;
        _randomDrag = UnityEngine.Random.Range(0.05f, 0.2f);
    }
    
    private void Start()
    {
        _initialUp = transform.up;
        _lastXPosition = _cachedTransform.position.x;
    }

    private void FixedUpdate()
    {
        float currentXPosition = transform.transform.position.x;
        float deltaX = currentXPosition - _lastXPosition;
        Quaternion newDirection = Quaternion.identity;
        // With no horizontal movement the toy turns back toward its start-up direction; after any
        // change in x, the target stays the identity rotation.
        if (deltaX == 0)
        {
            newDirection = Quaternion.LookRotation(_cachedTransform.forward, _initialUp);
        }
        _cachedTransform.rotation = Quaternion.Slerp(_cachedTransform.rotation, newDirection, _randomDrag);
        
        // Stored after the rotation, so the next step compares against this step's position.
        _lastXPosition = transform.transform.position.x;
    }
}
