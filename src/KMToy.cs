/*
 * Gives a toy its swimming behaviour. Awake caches components, picks a random horizontal patrol
 * range from the stage width and collider size, a random speed multiplier and a target depth by
 * type, and registers the toy with the stage. Each physics step pulls the toy down above water and
 * pushes it toward its depth with a force clamped to ±5. It also flips the sprite to face the
 * motion and, while the toy moves on its own, pushes it sideways until it passes minX or maxX and
 * turns. A bounce message pushes it away from the sender while under water.
 */
using UnityEngine;

public class KMToy : MonoBehaviour
{
    public enum Type
    {
        UNDEFINED = -1,
        LIGHT = 0,
        MEDIUM = 1,
        HEAVY = 2
    };

    private enum MovementDirection
    {
        UNDEFINED = 0,
        LEFT = 1,
        RIGHT = 2
    }
    public string toyID;

    public Transform _visualTransform;
    public Type _type = Type.UNDEFINED;
    public float _depth; //optimal depth for this toys
    public Transform _hookedPoint;
    public float _minimumSpeedMultiplier; //toys will receive random speed multiplier between [minimumSpeedMultiplier; maximumSpeedMultiplier]
    public float _maximumSpeedMultiplier = 1.000000f;
    public int _points;
    public int _coins;
    public bool _useMirror = true;
    public bool hasOwnMove
    {
        set
        {
            _hasOwnMove = value;
        }
        get
        {
            return _hasOwnMove;
        }
    }

    public int spriteDepth
    {
        set
        {
            UISprite sprite = _visualTransform.GetComponent<UISprite>();
            if (sprite == null)
            {
                Debug.LogError(name);
                return;
            }
            sprite.depth = value;
        }
    }

    protected Transform _cachedTransform;
    protected Rigidbody2D _cachedRigidbody2D;
    protected Collider2D _cachedCollider2D;

    private bool _isInsideWater;
    private bool _hasOwnMove = true;
    private float _minX;
    private float _maxX;
    private float _speedMultiplier;
    private MovementDirection _movementDirection;

    public bool isInsideWater
    {
        get
        {
            return _isInsideWater;
        }
    }

    public float minX
    {
        get
        {
            return _minX;
        }
    }

    public float maxX
    {
        get
        {
            return _maxX;
        }
    }

    /// <summary>
    /// Turning sets horizontal velocity to exactly -1 or 1 and keeps the vertical velocity;
    /// UNDEFINED changes nothing.
    /// </summary>
    private MovementDirection movementDirection
    {
        set
        {
            switch (value)
            {
                case MovementDirection.LEFT:
                    _movementDirection = MovementDirection.LEFT;

                    _cachedRigidbody2D.velocity = new Vector2(-1, _cachedRigidbody2D.velocity.y);
                    break;
                case MovementDirection.RIGHT:
                    _movementDirection = MovementDirection.RIGHT;

                    _cachedRigidbody2D.velocity = new Vector2(1, _cachedRigidbody2D.velocity.y);
                    break;
            }
        }
    }
    void Awake()
    {
        if (_type == Type.UNDEFINED)
        {
            Debug.LogError("toy type not set");
        }
        _cachedTransform = transform;
        _cachedRigidbody2D = rigidbody2D;
        _cachedCollider2D = collider2D;

        float colliderHalfWidth = 0;
        BoxCollider2D boxCollider2D = GetComponent<BoxCollider2D>();
        if (boxCollider2D != null)
        {
            // A circle collider overrides a box collider if both exist; the half width is divided
            // by 100 below.
            colliderHalfWidth = boxCollider2D.size.x / 2;
        }
        CircleCollider2D circleCollider2D = GetComponent<CircleCollider2D>();
        if (circleCollider2D != null)
        {
            colliderHalfWidth = circleCollider2D.radius;
        }
        // Example with stage width 20 and half width 50: minX falls between -10 + 0.5 - 4 = -13.5
        // and -5, and maxX mirrors it between 5 and 13.5.
        _minX = Random.Range(-Balancing.stage._widthOfStage / 2 + colliderHalfWidth / 100 - 4, -Balancing.stage._widthOfStage / 4);
        _maxX = Random.Range(Balancing.stage._widthOfStage / 4, Balancing.stage._widthOfStage / 2 - colliderHalfWidth / 100 + 4);
        _speedMultiplier = Random.Range(_minimumSpeedMultiplier, _maximumSpeedMultiplier);

        KMStage.instance.AddToy(this);

        _depth = CalculateDepth(_type);
    }
    public static float CalculateDepth(Type type)
    {
        // The depth is negative: the toy-free height, one zone per type step, and a random part of
        // one zone. With free height 2 and zone height 3, a HEAVY toy gets a depth between -8 and
        // -11.
        return -Balancing.stage._toyFreeHeight + ((int)type) * -Balancing.stage._heightOfSingleZone - Random.Range(0, Balancing.stage._heightOfSingleZone);
    }

    void OnDestroy()
    {
        if (KMStage.existingInstance != null)
        {
            KMStage.existingInstance.RemoveToy(this);
        }
    }

    void Start()
    {
        switch (Random.Range(0, 2))
        {
            case 0:
                movementDirection = MovementDirection.LEFT;
                break;
            case 1:
                movementDirection = MovementDirection.RIGHT;
                break;
        }
    }

    void _OnCollisionEnter2D(Collision2D collision)
    {
        // Turns away from the side of the first contact point.
        if (collision.contacts[0].point.x < transform.position.x)
        {
            movementDirection = MovementDirection.RIGHT;
        }
        else
        {
            movementDirection = MovementDirection.LEFT;
        }
    }

    void FixedUpdate()
    {
        _isInsideWater = _cachedTransform.position.y < KMWater.instance.WaterSurface();
        if (_cachedRigidbody2D.velocity.x < 0)
        {
            // Sprites face left at scale 1; moving right mirrors them unless _useMirror is off,
            // and zero velocity counts as moving right.
            _visualTransform.localScale = new Vector3(1, 1, 1);
        }
        else
        {
            if (_useMirror)
            {
                _visualTransform.localScale = new Vector3(-1, 1, 1);
            }
            else
            {
                _visualTransform.localScale = new Vector3(1, 1, 1);
            }
        }
        if (_cachedTransform.position.y > KMWater.instance.WaterSurface())
        {
            _cachedRigidbody2D.AddForce(100f * Vector3.down);
        }
        else
        {
            // The force grows with distance from the target depth but is capped at 5 either way.
            float deltaY = _depth - _cachedTransform.position.y;
            deltaY = Mathf.Clamp(deltaY, -5, 5);
            _cachedRigidbody2D.AddForce(deltaY * Vector3.up);
        }

        if (_hasOwnMove)
        {
            switch (_movementDirection)
            {
                case MovementDirection.LEFT:
                    // Reverses only after passing the bound; the setter snaps velocity to ±1, and
                    // the force then builds speed again.
                    if (_cachedTransform.position.x < _minX)
                    {
                        movementDirection = MovementDirection.RIGHT;
                    }
                    else
                    {
                        _cachedRigidbody2D.AddForce(-2f * _speedMultiplier * Vector2.right);
                    }
                    break;
                case MovementDirection.RIGHT:
                    if (_cachedTransform.position.x > _maxX)
                    {
                        movementDirection = MovementDirection.LEFT;
                    }
                    else
                    {
                        _cachedRigidbody2D.AddForce(2f * _speedMultiplier * Vector2.right);
                    }
                    break;
            }
        }
    }

    void KMRandomBouncer_RandomBounce(object collisionObject)
    {
        // Bounces only under water. The force is 10 divided by the step time along the direction
        // away from the collider, for example 500 with a 0.02 second step.
        if (_cachedTransform.position.y < KMWater.instance.WaterSurface())
        {
            Collider2D collider = collisionObject as Collider2D;

            Vector3 directionToMove = _cachedTransform.position - collider.transform.position;
            directionToMove.Normalize();

            _cachedRigidbody2D.AddForce(10 * directionToMove / Time.fixedDeltaTime);
        }
    }
}
