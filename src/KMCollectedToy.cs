using UnityEngine;

/// <summary>
/// Marks a caught toy with the points its catch added.
/// </summary>
public class KMCollectedToy : MonoBehaviour
{
    public int _points;
}
