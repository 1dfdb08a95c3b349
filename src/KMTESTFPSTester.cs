using UnityEngine;

/// <summary>
/// Tester overlay: frame rate over the last half second of real time.
/// </summary>
public class KMTESTFPSTester : MonoBehaviour
{
    private int _frames;
    private float _elapsed;
    private int _fps;

    void Update()
    {
        _frames++;
        _elapsed += Time.unscaledDeltaTime;
        if (_elapsed >= 0.5f)
        {
            _fps = Mathf.RoundToInt(_frames / _elapsed);
            _frames = 0;
            _elapsed = 0;
        }
    }

    void OnGUI()
    {
        GUILayout.Label("FPS: " + _fps);
    }
}
