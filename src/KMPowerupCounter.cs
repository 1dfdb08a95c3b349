/*
 * HUD counter for the running timed powerup. On activation it turns on and copies the active
 * powerup's sprite, then shows the remaining time as mm:ss on each manager time update, and turns
 * off on expiry. All its subscriptions are on static manager events, added in Awake and removed in
 * OnDestroy.
 */
using UnityEngine;

public class KMPowerupCounter : MonoBehaviour
{
    public UILabel _label;
    public UISprite _sprite;
    
    private void Awake()
    {
        KMPowerupManager.event_KMPowerupManager_timeUpdated += new KMPowerupManager.KMPowerupManager_timeUpdated(handler_KMPowerupManager_timeUpdated);
        KMPowerupManager.event_KMPowerupManager_powerupActivated += new KMPowerupManager.KMPowerupManager_powerupActivated(handler_KMPowerupManager_powerupActivated);
        KMPowerupManager.event_KMPowerupManager_powerupExpired += new KMPowerupManager.KMPowerupManager_powerupExpired(handler_KMPowerupManager_powerupExpired);
    }
    
    private void OnDestroy()
    {
        KMPowerupManager.event_KMPowerupManager_timeUpdated -= new KMPowerupManager.KMPowerupManager_timeUpdated(handler_KMPowerupManager_timeUpdated);
        KMPowerupManager.event_KMPowerupManager_powerupActivated -= new KMPowerupManager.KMPowerupManager_powerupActivated(handler_KMPowerupManager_powerupActivated);
        KMPowerupManager.event_KMPowerupManager_powerupExpired -= new KMPowerupManager.KMPowerupManager_powerupExpired(handler_KMPowerupManager_powerupExpired);
    }
    
    private void handler_KMPowerupManager_powerupActivated(string id)
    {
        gameObject.SetActive(true);
        // Reads the sprite from the manager's active instance, which the manager assigns before
        // raising this event.
        UISprite sprite = KMPowerupManager.instance.activePowerup.GetComponent<UISprite>();
        _sprite.atlas = sprite.atlas;
        _sprite.spriteName = sprite.spriteName;
    }
    
    private void handler_KMPowerupManager_powerupExpired()
    {
        // Deactivating the object leaves the static subscriptions in place, so the next activation
        // turns it back on.
        gameObject.SetActive(false);
    }
    
    private void handler_KMPowerupManager_timeUpdated(float _ttl, float _duration)
    {
        // For example, a ttl of 9.9 shows 00:09 and 600 shows 10:00.
        _label.text = string.Format("{0:00}", Mathf.FloorToInt(_ttl / 60f)) + ":" + string.Format("{0:00}", Mathf.FloorToInt(_ttl % 60f));
    }
}
