/*
 * Button for one powerup that slides in when the hook catches a floating copy of that powerup. It
 * activates the powerup only while the hook is below the water surface, and shows the remaining
 * time as mm:ss while its powerup is the active one. It listens to static manager events and to
 * player and hook instance events, subscribing in Awake and unsubscribing in OnDestroy. The
 * collider and color track other powerups: red and disabled on any activation, and white and
 * enabled again on expiry unless this button's own powerup just ran.
 */
using UnityEngine;

public class KMPowerupButton : MonoBehaviour
{
    public UISprite _powerupSprite;
    public KMPowerup _powerup;
    public TweenPosition _tweenPosition;
    public UILabel _label;

    public delegate void KMPowerupButton_PowerupAvailable(KMPowerup powerup);
    public static event KMPowerupButton_PowerupAvailable event_KMPowerupButton_PowerupAvailable;
    
    private void Awake()
    {
        _label.text = string.Empty;

        // set powerup sprite
        UISprite[] sprites = _powerup.GetComponents<UISprite>();
        foreach (UISprite sprite in sprites)
        {
            if (sprite.atlas == _powerupSprite.atlas)
            {
                _powerupSprite.spriteName = sprite.spriteName;
            }
        }

        KMPowerupManager.event_KMPowerupManager_powerupActivated += new KMPowerupManager.KMPowerupManager_powerupActivated(handler_KMPowerupManager_powerupActivated);
        KMPowerupManager.event_KMPowerupManager_powerupExpired += new KMPowerupManager.KMPowerupManager_powerupExpired(handler_KMPowerupManager_powerupExpired);
        KMPowerupManager.event_KMPowerupManager_timeUpdated += new KMPowerupManager.KMPowerupManager_timeUpdated(handler_KMPowerupManager_timeUpdated);
        KMPlayer.instance.event_KMPlayer_PowerupsChanged += new KMPlayer.KMPlayer_PowerupsChanged(handler_KMPlayer_PowerupsChanged);
        KMPlayer.instance.event_KMPlayer_AllDataChanged += new KMPlayer.KMPlayer_AllDataChanged(handler_KMPlayer_AllDataChanged);
        KMImportantObjects.instance.hook.event_KMHook_MoveDirectionChanged += new KMHook.KMHook_MoveDirectionChanged(handler_KMHook_MoveDirectionChanged);
        KMImportantObjects.instance.hook._itemCollector.event_KMHook_PowerupCaught += new KMItemCollector.KMHook_PowerupCaught(handler_KMHook_PowerupCaught);
    }

    private void OnDestroy()
    {
        KMPowerupManager.event_KMPowerupManager_powerupActivated -= new KMPowerupManager.KMPowerupManager_powerupActivated(handler_KMPowerupManager_powerupActivated);
        KMPowerupManager.event_KMPowerupManager_powerupExpired -= new KMPowerupManager.KMPowerupManager_powerupExpired(handler_KMPowerupManager_powerupExpired);
        KMPowerupManager.event_KMPowerupManager_timeUpdated -= new KMPowerupManager.KMPowerupManager_timeUpdated(handler_KMPowerupManager_timeUpdated);
        if (KMPlayer.existingInstance != null)
        {
            KMPlayer.existingInstance.event_KMPlayer_PowerupsChanged -= new KMPlayer.KMPlayer_PowerupsChanged(handler_KMPlayer_PowerupsChanged);
            KMPlayer.existingInstance.event_KMPlayer_AllDataChanged -= new KMPlayer.KMPlayer_AllDataChanged(handler_KMPlayer_AllDataChanged);
        }
        if (KMImportantObjects.existingInstance != null && KMImportantObjects.existingInstance.hook)
        {
            KMImportantObjects.existingInstance.hook.event_KMHook_MoveDirectionChanged -= new KMHook.KMHook_MoveDirectionChanged(handler_KMHook_MoveDirectionChanged);
            KMImportantObjects.existingInstance.hook._itemCollector.event_KMHook_PowerupCaught -= new KMItemCollector.KMHook_PowerupCaught(handler_KMHook_PowerupCaught);
        }
    }

    private void handler_KMHook_PowerupCaught(KMFloatingPowerup floatingPowerup)
    {
        // Compared against the prefab reference, so only the button for the caught powerup reacts.
        if (floatingPowerup.powerupPF == _powerup)
        {
            _tweenPosition.PlayForward();
            _powerupSprite.collider.enabled = true;

            // The button is made clickable either way but tinted red while a timed powerup is
            // already running.
            if (KMPowerupManager.instance.activePowerup != null)
            {
                _powerupSprite.color = Color.red;
            } else {
                _powerupSprite.color = Color.white;
            }
        }
    }

    private void handler_KMHook_MoveDirectionChanged(KMHook.MoveDirection moveDirection)
    {
        // Only Descend slides the button back out; other directions leave it in place.
        if (moveDirection == KMHook.MoveDirection.Descend)
        {
            _tweenPosition.PlayReverse();
        }
    }

    private void handler_KMPowerupManager_powerupActivated(string id)
    {
        // Fires for every button on any activation, so all of them go red and unclickable,
        // including the one just used.
        _powerupSprite.color = Color.red;
        _powerupSprite.collider.enabled = false;
    }

    private void handler_KMPowerupManager_powerupExpired()
    {
        // A non-empty label means this button's powerup was the one counting down, so the button
        // slides out and stays disabled. Other buttons return to white and clickable.
        if (_label.text != string.Empty)
        {
            _tweenPosition.PlayReverse();
            _label.text = string.Empty;
            _powerupSprite.collider.enabled = false;
        } else {
            _powerupSprite.color = Color.white;
            _powerupSprite.collider.enabled = true;
        }
    }

    private void handler_KMPlayer_PowerupsChanged()
    {
        // Moves the button straight to the tween's start position without animating.
        _tweenPosition.position = _tweenPosition.from;
    }

    public void ActivatePowerup()
    {
        // Ignored while the hook is above the water surface.
        if (KMImportantObjects.instance.hook.transform.position.y > KMWater.instance.WaterSurface())
        {
            return;
        }
        // The level comes from the player's stored level for this id.
        KMPowerupManager.instance.ActivatePowerup(_powerup._id, KMPlayer.instance.PowerupLevel(_powerup._id));
    }

    private void handler_KMPowerupManager_timeUpdated(float _ttl, float _duration)
    {
        // Only the button whose id matches the active powerup shows a countdown.
        if (KMPowerupManager.instance.activePowerup._id == _powerup._id)
        {
            // Whole minutes and seconds from ttl; for example, 75.4 gives 01:15.
            _label.text = string.Format("{0:00}", Mathf.FloorToInt(_ttl / 60f)) + ":" + string.Format("{0:00}", Mathf.FloorToInt(_ttl % 60f));
        }
    }

    private void handler_KMPlayer_AllDataChanged()
    {
        _tweenPosition.position = _tweenPosition.from;
    }
}
