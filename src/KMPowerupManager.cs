/*
 * Creates, times and tears down powerup instances. ActivatePowerup clones a prefab as a child of
 * the manager. A powerup with a positive duration at its level becomes the single active one,
 * replacing any running one, while others become passive and last until cleared. Update raises a
 * time event each frame for the active powerup and expires it when its ttl reaches 0, and
 * ClearPowerups, run when the hook returns, deactivates and destroys all of them.
 */
using UnityEngine;
using System.Collections.Generic;

public class KMPowerupManager : MonoBehaviour
{
    /// <summary>
    /// Found with FindObjectOfType on first access and cached; if none exists, it logs an error and
    /// returns null.
    /// </summary>
    private static KMPowerupManager _instance;
    public KMFloatingPowerup _floatingPowerupPF;
    public KMPowerup[] _powerupPFs;

    private KMPowerup _activePowerup;
    /// <summary>
    /// Powerups without a positive duration; they have no timer and are removed only by
    /// ClearPowerups.
    /// </summary>
    private List<KMPowerup> _passivePowerups = new List<KMPowerup>();

    public delegate void KMPowerupManager_powerupActivated(string id);
    public static event KMPowerupManager_powerupActivated event_KMPowerupManager_powerupActivated;

    public delegate void KMPowerupManager_powerupExpired();
    public static event KMPowerupManager_powerupExpired event_KMPowerupManager_powerupExpired;

    public delegate void KMPowerupManager_timeUpdated(float _ttl, float _duration);
    public static event KMPowerupManager_timeUpdated event_KMPowerupManager_timeUpdated;

    public delegate void KMPowerupManager_PowerupBecameAvailable(KMPowerup powerup);
    public static event KMPowerupManager_PowerupBecameAvailable event_KMPowerupManager_PowerupBecameAvailable;

    public static KMPowerupManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<KMPowerupManager>();
                if (_instance == null)
                {
                    Debug.LogError("unable to find powerup manager");    
                }
            }
            return _instance;
        }
    }

    public KMPowerup activePowerup
    {
        get { return _activePowerup; }
    }

    private void Awake()
    {
        if (KMImportantObjects.instance.gameplay != null)
        {
            KMImportantObjects.instance.gameplay.event_KMGameplay_HookReturned += new KMGameplay.KMGameplay_HookReturned(handler_KMGameplay_HookReturned);
        } else {
            Debug.LogWarning("INVALID - KMImportantObjects is missing");
        }

        KMPowerupButton.event_KMPowerupButton_PowerupAvailable += new KMPowerupButton.KMPowerupButton_PowerupAvailable(handler_KMPowerupButton_PowerupAvailable);
    }

    private void handler_KMPowerupButton_PowerupAvailable(KMPowerup powerup)
    {
        if (event_KMPowerupManager_PowerupBecameAvailable != null)
        {
            event_KMPowerupManager_PowerupBecameAvailable(powerup);
        }
    }

    private void OnDestroy()
    {
        if (KMImportantObjects.existingInstance != null && KMImportantObjects.instance.gameplay != null)
        {
            KMImportantObjects.instance.gameplay.event_KMGameplay_HookReturned -= new KMGameplay.KMGameplay_HookReturned(handler_KMGameplay_HookReturned);
        }

        KMPowerupButton.event_KMPowerupButton_PowerupAvailable -= new KMPowerupButton.KMPowerupButton_PowerupAvailable(handler_KMPowerupButton_PowerupAvailable);
    }

    /// <summary>
    /// Every hook return ends all powerups, whatever gameFinishedNormally says, and then raises the
    /// expiry event.
    /// </summary>
    private void handler_KMGameplay_HookReturned(bool gameFinishedNormally)
    {
        ClearPowerups();
        if (event_KMPowerupManager_powerupExpired != null)
        {
            event_KMPowerupManager_powerupExpired();
        }
    }

    /// <summary>
    /// Linear search by id that returns the first match, or logs an error and returns null.
    /// </summary>
    public KMPowerup powerupPF(string _id)
    {
        foreach (KMPowerup powerup in _powerupPFs)
        {
            if (powerup._id == _id)
            {
                return powerup;
            }
        }
        Debug.LogError("powerup was not found: " + _id);
        return null;
    }

    public void ActivatePowerup(string _id, KMPowerup.Level _powerupLevel)
    {
        KMPowerup powerupPF = this.powerupPF(_id);

        GameObject powerupGO = Instantiate(powerupPF.gameObject) as GameObject;
        powerupGO.transform.parent = transform;

        KMPowerup powerup = powerupGO.GetComponent<KMPowerup>();
        // The level is set before ActivatePowerup so overrides read the right per-level values.
        powerup.level = _powerupLevel;

        // Timed only when the prefab has durations and the value at this level is positive; an
        // empty _durations array or a duration of 0 makes the powerup passive.
        if (powerupPF._durations.Length > 0 && powerupPF._durations[(int)_powerupLevel] > 0f)
        {
            if (_activePowerup != null)
            {
                _activePowerup.DeactivatePowerup();
                Destroy(_activePowerup.gameObject);
                _activePowerup = null;

                // Expiry is raised before the new activation event, so listeners see the old
                // powerup end before the new one starts.
                if (event_KMPowerupManager_powerupExpired != null)
                {
                    event_KMPowerupManager_powerupExpired();
                }
            }
            // Activated only after the running one is deactivated, so its deactivation cannot undo this one.
            powerup.ActivatePowerup();
            _activePowerup = powerup;
            KMUpsightManager.instance.ActivatePowerupEvent(_activePowerup._id, _powerupLevel);
            if (event_KMPowerupManager_powerupActivated != null)
            {
                event_KMPowerupManager_powerupActivated(_activePowerup._id);
            }
            
        } else
        {
            powerup.ActivatePowerup();
            // Passive powerups never raise activation or expiry events.
            _passivePowerups.Add(powerup);
        }
    }

    public void ClearPowerups()
    {
        // Each powerup is deactivated before its object is destroyed so its effects are undone.
        if (_activePowerup != null)
        {
            _activePowerup.DeactivatePowerup();
            Destroy(_activePowerup.gameObject);
            _activePowerup = null;
        }

        foreach (KMPowerup powerup in _passivePowerups)
        {
            powerup.DeactivatePowerup();
            Destroy(powerup.gameObject);
        }
        _passivePowerups.Clear();
    }

    private void Start()
    {
        // Runs on the prefab assets rather than instances, so resources such as the hot water's
        // static bubble pools are built here and shared by every later clone.
        foreach (KMPowerup powerupPF in _powerupPFs)
        {
            powerupPF.PrepareResources();
        }
    }

    private void Update()
    {
        if (_activePowerup != null)
        {
            if (event_KMPowerupManager_timeUpdated != null)
            {
                // Raised before the expiry check, so the last update carries a ttl of 0 just
                // before the expiry event.
                event_KMPowerupManager_timeUpdated(_activePowerup.ttl, _activePowerup.duration);
            }

            // Because ttl is clamped, it equals 0 exactly once time passes activation plus
            // duration.
            if (_activePowerup.ttl == 0)
            {
                _activePowerup.DeactivatePowerup();
                Destroy(_activePowerup.gameObject);
                _activePowerup = null;

                if (event_KMPowerupManager_powerupExpired != null)
                {
                    event_KMPowerupManager_powerupExpired();
                }
            }
        }
    }
}
