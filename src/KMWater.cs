using UnityEngine;

/// <summary>
/// Water level of the bathtub: 0 when full, drains on the way up, rises under the shower. Moves in
/// FixedUpdate, so it stands still while the game is paused.
/// </summary>
public class KMWater : MonoBehaviour
{
    private static KMWater _instance;

    public GameObject _waterSplashPF;
    public GameObject _splashParent;
    public Transform _surfaceTransform;

    private float _surface;
    private bool _isDraining;
    private float _waterRisingSpeed;

    public static KMWater instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<KMWater>();
            }
            return _instance;
        }
    }

    public bool isDraining
    {
        set
        {
            _isDraining = value;
        }
    }

    public float waterRisingSpeed
    {
        get
        {
            return _waterRisingSpeed;
        }
        set
        {
            _waterRisingSpeed = value;
        }
    }

    public float WaterSurface()
    {
        return _surface;
    }

    public void ResetWater()
    {
        _surface = 0;
        _isDraining = false;
        _waterRisingSpeed = 0;
        FollowSurface();
    }

    public void CreateWaterSplash(float x)
    {
        GameObject splash = NGUITools.AddChild(_splashParent, _waterSplashPF);
        splash.transform.position = new Vector3(x, _surface);
        Destroy(splash, 1f);
    }

    void FixedUpdate()
    {
        if (_isDraining)
        {
            // Drains at most down to the bottom of the bathtub.
            _surface = Mathf.Max(_surface - Balancing.stage.waterDrainSpeed() * Time.fixedDeltaTime, -Balancing.stage.totalHeightOfWater());
        }
        if (_waterRisingSpeed > 0)
        {
            _surface += _waterRisingSpeed * Time.fixedDeltaTime;
        }
        FollowSurface();
    }

    private void FollowSurface()
    {
        if (_surfaceTransform != null)
        {
            _surfaceTransform.position = new Vector3(_surfaceTransform.position.x, _surface, _surfaceTransform.position.z);
        }
    }
}
