/*
 * Holds the state of the fishing hook. Setting moveDirection raises the change event only on a
 * real change, but reconfigures the main camera follower, the item collector's collider and the
 * rigidbody every time. Other setters toggle the boost trail and pick which hook sprite is
 * visible.
 */
using UnityEngine;

public class KMHook : MonoBehaviour
{
    public enum MoveDirection
    {
        None, Descend, Ascend, WaitingOnTheBottom
    }
    private MoveDirection _moveDirection;

    public delegate void KMHook_MoveDirectionChanged(MoveDirection newDirection);
    public event KMHook_MoveDirectionChanged event_KMHook_MoveDirectionChanged;
    public UISprite[] _hookSprites;
    public Transform _toysPosition;
    public Transform _gameplayCameraTarget;
    public UISpriteAnimation _magnetAnimation;
    public TrailRenderer _trailRenderer;
    public KMItemCollector _itemCollector;
    public KMPointsIndicator _pointsIndicator;

    void Awake()
    {
        // A render queue of 3300 draws the trail after objects in the default transparent queue of
        // 3000.
        _trailRenderer.material.renderQueue = 3300;
    }

    public bool boostEnabled
    {
        set 
        {
            _trailRenderer.enabled = value; 
        }
    }

    public int hookSpriteIndex
    {
        set
        {
            // Exactly one sprite is active when value is a valid index; an out-of-range value
            // hides them all.
            for (int i = 0; i != _hookSprites.Length; i++)
            {
                _hookSprites[i].gameObject.SetActive(i == value);
            }
        }
    }

    public MoveDirection moveDirection
    {
        get
        {
            return _moveDirection;
        }
        set
        {
            if (_moveDirection != value)
            {
                _moveDirection = value;
                if (event_KMHook_MoveDirectionChanged != null)
                {
                    event_KMHook_MoveDirectionChanged(_moveDirection);
                }
            }

            // The camera setup below runs even when the state did not change, so repeated
            // assignments reapply it.
            KMTransformFollower transformFollower = Camera.main.GetComponent<KMTransformFollower>();

            switch (value)
            {
                case MoveDirection.None:
                    _itemCollector.collider2D.enabled = false;
                    transformFollower.offset = Vector3.zero;
                    break;

                case MoveDirection.Ascend:
                    transformFollower.offset = Vector3.up * 6;
                    transformFollower.timeToCatch = 0.25f;
                    break;

                case MoveDirection.Descend:
                    // Descend is the only state that retargets the camera, enables the collector's
                    // collider and activates the hook; the collider stays on through waiting and
                    // ascending until None turns it off.
                    transformFollower._target = _gameplayCameraTarget;
                    _itemCollector.collider2D.enabled = true;
                    transformFollower.offset = Vector3.down * 11;
                    transformFollower.timeToCatch = 0.25f;
                    gameObject.SetActive(true);
                    break;

                case MoveDirection.WaitingOnTheBottom:
                    transformFollower.offset = Vector3.zero;
                    transformFollower.timeToCatch = 0.5f;
                    rigidbody2D.velocity = Vector2.zero;
                    break;
            }
        }
    }
}
