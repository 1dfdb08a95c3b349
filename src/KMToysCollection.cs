/*
 * Toy-count achievement: met when lifetime toys of the chosen weight class plus those collected
 * this session reach _count.
 */
using UnityEngine;

public class KMToysCollection : KMAchievement {
    //---serialized variables
    public KMToy.Type   _toyType;
    public int          _count;
    
    //---mustoverride methods
    public override void Check() {
        switch (this._toyType) {
            // LIGHT pairs the session light-toy count with the stored small-toy total. An
            // unhandled type logs a warning and leaves _isMet unchanged.
            case KMToy.Type.LIGHT : {
                this._isMet = KMPlayer.instance.overallSmallToysCollected + KMPlayer.instance.gameSession.collectedLightToys >= this._count;
            } break;
            case KMToy.Type.MEDIUM : {
                this._isMet = KMPlayer.instance.overallMediumToysCollected + KMPlayer.instance.gameSession.collectedMediumToys >= this._count;
            } break;
            case KMToy.Type.HEAVY : {
                this._isMet = KMPlayer.instance.overallHeavyToysCollected + KMPlayer.instance.gameSession.collectedHeavyToys >= this._count;
            } break;
            default : {
                Debug.LogWarning("enecpected toy tyoe");
            } break;
        }
    }
}
