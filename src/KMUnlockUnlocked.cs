/*
 * Met exactly when the player reports _unlockName as unlocked, such as the "fb" unlock granted on
 * login.
 */
using UnityEngine;

public class KMUnlockUnlocked : KMAchievement {
    //---serialized variables
    public string _unlockName;
    
    //---mustoverride methods
    public override void Check() {
        this._isMet = KMPlayer.instance.IsUnlocked(this._unlockName);
    }
}
