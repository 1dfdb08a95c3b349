/*
 * Usage achievement: adds stored and current-session uses of one powerup and compares the total
 * with _usagesCount.
 */
using UnityEngine;

public class KMPowerupUsage : KMAchievement {
    //---serialized variables
    public string _powerupID;
    public int _usagesCount;
    
    //---mustoverride methods
    public override void Check() {
        int completeUsagesCount = 0;
        // An id missing from either map adds nothing; 3 stored plus 2 session uses meet a target
        // of 5.
        if (KMPlayer.instance.powerupUsages.ContainsKey(this._powerupID)) {
            completeUsagesCount += KMPlayer.instance.powerupUsages[this._powerupID];
        }
        if (KMPlayer.instance.gameSession.powerupUsages.ContainsKey(this._powerupID)) {
            completeUsagesCount += KMPlayer.instance.gameSession.powerupUsages[_powerupID];
        }
        this._isMet = completeUsagesCount >= this._usagesCount;
    }

}
