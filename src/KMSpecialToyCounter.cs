/*
 * Decides when a special toy can appear: after two hook returns since the last reset or after 120
 * seconds, whichever comes first. Each return lowers the count, which never goes below zero.
 */
using UnityEngine;
using System.Linq;

public class KMSpecialToyCounter : MonoBehaviour
{
    public KMHookController _hookController;

    private float _nextPossibleTime;
    private int _gamesRequired;

    void Awake()
    {
        _hookController.event_KMHookController_hookReturned += new KMHookController.KMHookController_hookReturned(handler_KMHookController_hookReturned);
        ResetCounter();
    }

    void OnDestroy()
    {
        _hookController.event_KMHookController_hookReturned -= new KMHookController.KMHookController_hookReturned(handler_KMHookController_hookReturned);
    }

    public bool IsSpecialToyAvailable()
    {
        return (_gamesRequired == 0 || Time.time > _nextPossibleTime);
    }

    public void ResetCounter()
    {
        _gamesRequired = 2;
        _nextPossibleTime = Time.time + 120;
    }

    private void handler_KMHookController_hookReturned(bool gameFinishedNormally)
    {
        _gamesRequired = Mathf.Max(0, _gamesRequired - 1);
    }
}
