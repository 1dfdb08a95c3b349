using UnityEngine;

/// <summary>
/// Store identifiers of this build, set in the scene.
/// </summary>
public class KMApplicationVersion : MonoBehaviour
{
    private static KMApplicationVersion _instance;

    public string _bundleIdentifier;
    public string _leaderboardID;
    public string _androidIAPHash;

    public static KMApplicationVersion instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<KMApplicationVersion>();
            }
            return _instance;
        }
    }
}
