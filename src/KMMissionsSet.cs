/*
 * Holds one set of missions and logs an error unless it has exactly three.
 */
using UnityEngine;

public class KMMissionsSet : MonoBehaviour
{
    public KMMission[] _missions;

    private void Awake()
    {
        if (_missions.Length != 3)
        {
            Debug.LogError("_missions.Length != 3");
        }
    }
}
