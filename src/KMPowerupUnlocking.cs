/*
 * Met when the player owns _powerupID at level _level or above; the && skips the level query for a
 * powerup the player does not own.
 */
using UnityEngine;

public class KMPowerupUnlocking : KMAchievement {
    //---serialized variables
    public string           _powerupID;
    public KMPowerup.Level  _level;
    
    //---mustoverride methods
    public override void Check() {
        this._isMet = KMPlayer.instance.HasPowerup(this._powerupID) && KMPlayer.instance.PowerupLevel(this._powerupID) >= this._level;
    }
}
