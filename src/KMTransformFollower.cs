/*
 * Each frame, smoothly moves this object toward the target plus an offset. The position is kept
 * inside the stage's width and between the bottom of the water and a top marker.
 */
using UnityEngine;

public class KMTransformFollower : MonoBehaviour
{
    public UnityEngine.Transform _target;
    public UnityEngine.Transform _cameraTopTarget;

    private Vector3 _offset;
    private Transform _cachedTransform;
    private float _timeToCatch;

    private float _velocityX;
    private float _velocityY;

    public UISprite _sinkHoleSprite;

    public Vector3 offset
    {
        set { _offset = value; }
    }

    public float timeToCatch
    {
        set { _timeToCatch = value; }
    }

    private void Awake()
    {
        _cachedTransform = transform;
    }

    private void Update()
    {
        Vector3 finalPosition = _target.position + _offset;

        // The side margin is 12 times the screen aspect ratio; for example, a stage 100 wide on a
        // 16:9 screen allows x from about -28.7 to 28.7.
        finalPosition.x = Mathf.Clamp(finalPosition.x, -Balancing.stage._widthOfStage / 2 + 12f * Screen.width / Screen.height, Balancing.stage._widthOfStage / 2 - 12f * Screen.width / Screen.height);
        finalPosition.y = Mathf.Clamp(finalPosition.y, -Balancing.stage.totalHeightOfWater() + 12 - _sinkHoleSprite.height/50 + 0.1f, _cameraTopTarget.transform.position.y);

        Vector3 smoothDampedPosition = Vector3.zero;
        smoothDampedPosition.x = Mathf.SmoothDamp(_cachedTransform.position.x, finalPosition.x, ref _velocityX, 0.1f);
        // Horizontal catch-up uses a fixed smoothing time of 0.1 seconds and vertical catch-up
        // uses timeToCatch. The velocity fields carry SmoothDamp's state from frame to frame.
        smoothDampedPosition.y = Mathf.SmoothDamp(_cachedTransform.position.y, finalPosition.y, ref _velocityY, _timeToCatch);

        transform.position = smoothDampedPosition;
    }
}
