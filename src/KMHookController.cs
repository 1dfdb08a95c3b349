/*
 * Drives the hook every physics step through a cycle of states. It descends until the session's
 * maximum depth or the collector's capacity limit, waits one second on the bottom, and ascends
 * until y reaches 0; ResetHook then sets None and reports the return. Vertical velocity eases
 * toward a target speed chosen by state, boost and whether the hook is above water. Horizontal
 * velocity comes from side input times the session's side speed. Crossing the water surface spawns
 * a splash, and events report reaching depth, starting to ascend, being out of water and
 * returning.
 */
using UnityEngine;

public class KMHookController : MonoBehaviour
{
    public delegate void KMHookController_hookReturned(bool gameFinishedNormally);
    public event KMHookController_hookReturned event_KMHookController_hookReturned;

    public delegate void KMHookController_hookReachedDepth();
    public event KMHookController_hookReachedDepth event_KMHookController_hookReachedDepth;

    public delegate void KMHookController_hookStartedAscending();
    public event KMHookController_hookStartedAscending event_KMHookController_hookStartedAscending;

    public delegate void KMHookController_hookLeftWater();
    public event KMHookController_hookLeftWater event_KMHookController_hookLeftWater;

    public KMHook _hook;
    private Transform _cachedHookTransform;
    public UISprite _hookSprite;

    private KMSideMovementController _sideMovementController;
    private KMSpeedMultiplierController _speedMultiplierController;

    public GameObject _waterSplashPF;
    public GameObject _waterSplashParent;

    /// <summary>
    /// Last known in-water state, compared each step to detect a surface crossing.
    /// </summary>
    private bool _isInsideWater;
    private bool _userInputEnabled;

    private Rigidbody2D _cachedHookRigidBody2D;
    /// <summary>
    /// Time at which waiting on the bottom ends; both stopping paths set it to one second ahead.
    /// </summary>
    private float _finishWaitingOnTime;

    public bool userInputEnabled
    {
        set
        {
            _userInputEnabled = value;
        }
    }

    void Awake()
    {
        _sideMovementController = GetComponent<KMSideMovementController>();
        _speedMultiplierController = GetComponent<KMSpeedMultiplierController>();
        // The capacity limit ends the descent the same way maximum depth does, but without raising
        // the reached-depth event.
        _hook._itemCollector.event_KMHook_reachedCapacityLimit += new KMItemCollector.KMHook_reachedCapacityLimit(KMHook_reachedCapacityLimit);
        _cachedHookTransform = _hook.transform;
        _cachedHookRigidBody2D = _hook.rigidbody2D;
    }

    void OnEnable()
    {
        _speedMultiplierController.ResetController();
        _hook.boostEnabled = false;
    }

    void FixedUpdate()
    {
        if (_hook.moveDirection == KMHook.MoveDirection.WaitingOnTheBottom)
        {
            if (Time.time > _finishWaitingOnTime)
            {
                _hook.moveDirection = KMHook.MoveDirection.Ascend;
                if (event_KMHookController_hookStartedAscending != null)
                {
                    event_KMHookController_hookStartedAscending();
                }
            }
            else
            {
                // Returning skips all movement while waiting, leaving the zero velocity set by the
                // hook's state setter.
                return;
            }
        }
        if (_hook.moveDirection != KMHook.MoveDirection.None)
        {
            _hook.boostEnabled = _speedMultiplierController.useMultiplier && _hook.moveDirection == KMHook.MoveDirection.Descend;
            float xVelocity = _sideMovementController.sideMovement * KMPlayer.instance.gameSession.sideSpeed;
            if (!_userInputEnabled)
            {
                xVelocity = 0;
            }
            // Moves velocity a fixedDeltaTime fraction of the way to the target each step; with a
            // 0.02 second step, current 0 and target -10, the new value is -0.2.
            float yVelocity = _cachedHookRigidBody2D.velocity.y + (GetHookSpeed() - _cachedHookRigidBody2D.velocity.y) * Time.fixedDeltaTime;
            _cachedHookRigidBody2D.velocity = new Vector2(xVelocity, yVelocity);
            bool isHookInsideWater = _cachedHookTransform.position.y <= KMWater.instance.WaterSurface();
            // A splash is created only on the step where the inside state flips, in either
            // direction.
            if (isHookInsideWater != _isInsideWater)
            {
                KMWater.instance.CreateWaterSplash(_cachedHookTransform.position.x);
            }
            _isInsideWater = isHookInsideWater;
            // This event fires on every moving step spent above the surface, not just once.
            if (_isInsideWater == false && event_KMHookController_hookLeftWater != null)
            {
                event_KMHookController_hookLeftWater();
            }
        }
        if (_hook.moveDirection == KMHook.MoveDirection.Descend)
        {
            if (_cachedHookTransform.position.y <= -KMPlayer.instance.gameSession.maxHookDepth)
            {
                _hook.moveDirection = KMHook.MoveDirection.WaitingOnTheBottom;
                // Waiting lasts one second before FixedUpdate switches to Ascend.
                _finishWaitingOnTime = Time.fixedTime + 1;
                if (event_KMHookController_hookReachedDepth != null)
                {
                    event_KMHookController_hookReachedDepth();
                }
            }
        }
        if (_hook.moveDirection == KMHook.MoveDirection.Ascend)
        {
            // Reaching y 0 on the way up counts as a normal finish.
            if (_cachedHookTransform.position.y >= 0)
            {
                ResetHook(true);
            }
        }
    }

    public void HideHook(bool throwToys)
    {
        // Hands the caught toys to the collector, then deactivates the hook and moves it to the
        // origin; ResetHook is what makes the body kinematic and stops it.
        _hook.rigidbody2D.isKinematic = false;
        _hook._itemCollector.CollectToys(throwToys);
        _hook.gameObject.SetActive(false);
        _cachedHookTransform.position = new Vector3();
    }

    public void ResetHook(bool gameFinishedNormally)
    {
        _hook.rigidbody2D.isKinematic = true;
        _hook.rigidbody2D.velocity = Vector2.zero;
        _hook.moveDirection = KMHook.MoveDirection.None;
        _isInsideWater = false;

        if (event_KMHookController_hookReturned != null)
        {
            event_KMHookController_hookReturned(gameFinishedNormally);
        }
    }

    public void DiveHook()
    {
        _hook.moveDirection = KMHook.MoveDirection.Descend;
    }

    public void ExtractHook()
    {
        _hook.moveDirection = KMHook.MoveDirection.Ascend;
    }

    private float GetHookSpeed()
    {
        float finalSpeed = 0;

        switch (_hook.moveDirection)
        {
            case KMHook.MoveDirection.Ascend:
                finalSpeed = KMPlayer.instance.gameSession.ascendSpeed;
                if (_userInputEnabled && _speedMultiplierController.useMultiplier)
                {
                    finalSpeed *= KMPlayer.instance.gameSession.ascendSpeedMultiplier;
                }
                break;

            case KMHook.MoveDirection.Descend:
                finalSpeed = KMPlayer.instance.gameSession.descendSpeed;
                if (_userInputEnabled && _speedMultiplierController.useMultiplier)
                {
                    finalSpeed *= KMPlayer.instance.gameSession.descendSpeedMultiplier;
                }
                // Negated because descending moves toward negative y.
                finalSpeed *= -1;
                break;

            case KMHook.MoveDirection.WaitingOnTheBottom:
                //final speed is 0
                break;
        }

        // Above the water the target speed is multiplied by five; while waiting it stays zero.
        if (_cachedHookTransform.position.y > KMWater.instance.WaterSurface())
        {
            finalSpeed *= 5;
        }

        return finalSpeed;
    }

    private void KMHook_reachedCapacityLimit()
    {
        // Ignored unless descending, so a full collector during the ascent changes nothing.
        if (_hook.moveDirection == KMHook.MoveDirection.Descend)
        {
            _hook.moveDirection = KMHook.MoveDirection.WaitingOnTheBottom;
            _finishWaitingOnTime = Time.fixedTime + 1;
        }
    }
}
