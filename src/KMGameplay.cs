/*
 * Runs one dive of the hook. StartGameplay enables the hook controller and dives, and the class
 * then reacts to hook events in turn. When the hook starts ascending, the water drains and the
 * hook is extracted. When the hook leaves the water, player input stops. When the hook returns,
 * the controller is disabled, the hook is hidden and the result is forwarded to listeners.
 * Powerups caught along the way are activated at the level the player owns.
 */
using UnityEngine;

public class KMGameplay : MonoBehaviour
{
    public KMWater _water;
    public KMHookController _hookController;

    public delegate void KMGameplay_HookReturned(bool gameFinishedNormally);
    public event KMGameplay_HookReturned event_KMGameplay_HookReturned;

    private void Awake()
    {
        _hookController.event_KMHookController_hookReturned += new KMHookController.KMHookController_hookReturned(KMHookController_hookReturned);
        _hookController.event_KMHookController_hookStartedAscending += new KMHookController.KMHookController_hookStartedAscending(handler_KMHookController_hookStartedAscending);
        _hookController.event_KMHookController_hookLeftWater += new KMHookController.KMHookController_hookLeftWater(KMHookController_hookLeftWater);

        KMImportantObjects.instance.hook._itemCollector.event_KMHook_PowerupCaught += new KMItemCollector.KMHook_PowerupCaught(handler_KMHook_PowerupCaught);
        
        // The controller stays off until StartGameplay, so the hook cannot move before a run
        // begins.
        _hookController.enabled = false;
    }

    private void handler_KMHook_PowerupCaught(KMFloatingPowerup floatingPowerup)
    {
        // The level comes from the player's own upgrades for that powerup id, not from the
        // floating item.
        KMPowerupManager.instance.ActivatePowerup(floatingPowerup.powerupPF._id, KMPlayer.instance.PowerupLevel(floatingPowerup.powerupPF._id));
    }

    private void OnDestroy()
    {
        _hookController.event_KMHookController_hookReturned -= new KMHookController.KMHookController_hookReturned(KMHookController_hookReturned);
        _hookController.event_KMHookController_hookStartedAscending -= new KMHookController.KMHookController_hookStartedAscending(handler_KMHookController_hookStartedAscending);
        _hookController.event_KMHookController_hookLeftWater -= new KMHookController.KMHookController_hookLeftWater(KMHookController_hookLeftWater);
    }

    public void StartGameplay()
    {
        _hookController.enabled = true;
        _hookController.userInputEnabled = true;
        _hookController.DiveHook();
        // Exactly three current-mission slots are read. Empty and already finished slots are
        // skipped, so only open missions reset their per-run state.
        for (int i = 0; i < 3; ++i)
        {
            KMMission mission = KMMissionsManager.instance.currentMissions[i];
            if (mission != null && !mission.isDone)
            {
                mission.OnGameplayStarted();
            }
        }
        KMStage.instance.ReplaceBorderLine();
    }
    public void QuitGameplay()
    {
        _hookController.ResetHook(false);
        _hookController.HideHook(false);
        _hookController.enabled = false;
    }

    private void KMHookController_hookReturned(bool gameFinishedNormally)
    {
        _hookController.enabled = false;
        // gameFinishedNormally is passed both to the shared hook controller's HideHook and to the
        // listeners of this class.
        KMImportantObjects.instance.hookController.HideHook(gameFinishedNormally);
        if (event_KMGameplay_HookReturned != null)
        {
            event_KMGameplay_HookReturned(gameFinishedNormally);
        }
    }

    private void handler_KMHookController_hookStartedAscending()
    {
        _water.isDraining = true;
        _hookController.ExtractHook();
    }

    private void KMHookController_hookLeftWater()
    {
        _hookController.ExtractHook();
        // Input is cut once the hook is out of the water, so the player cannot steer it during
        // extraction.
        _hookController.userInputEnabled = false;
    }
}
