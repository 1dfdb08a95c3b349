using UnityEngine;

/// <summary>
/// Marks a caught toy with the points it gives.
/// </summary>
public class KMCollectedToy : MonoBehaviour
{
    public int _points;
}
