using UnityEngine;

/// <summary>
/// Game clock for power-up countdowns and count-ups; runs on unscaled time times _scale, which the
/// gameplay panel sets to 0 while paused.
/// </summary>
public class KMTime : MonoBehaviour
{
    private static KMTime _instance;

    public float _time;
    public float _scale = 1;

    public static KMTime instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<KMTime>();
            }
            return _instance;
        }
    }

    void Update()
    {
        _time += Time.unscaledDeltaTime * _scale;
    }
}
