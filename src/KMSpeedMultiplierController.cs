/*
 * Tracks whether a touch is held, which requests the hook speed multiplier. When a touch begins,
 * it plays a speed-up or slow-down sound depending on the hook's direction.
 */
using UnityEngine;

public class KMSpeedMultiplierController : MonoBehaviour
{
    private bool _useMultiplier;

    public bool useMultiplier
    {
        get { return _useMultiplier; }
    }

    public void ResetController()
    {
        _useMultiplier = false;
    }

    public void TouchStarted()
    {
        _useMultiplier = true;
        // No sound plays in other hook states, such as waiting on the bottom.
        if (KMImportantObjects.instance.hook.moveDirection == KMHook.MoveDirection.Descend)
        {
            KMSoundFXPlayer.instance.PlayHookSpeedUp();
        }
        else if (KMImportantObjects.instance.hook.moveDirection == KMHook.MoveDirection.Ascend)
        {
            KMSoundFXPlayer.instance.PlayHookSpeedDown();
        }
    }
    public void TouchFinished()
    {
        _useMultiplier = false;
    }
}
