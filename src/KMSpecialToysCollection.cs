/*
 * Met when lifetime plus current-session special toy pickups reach _count, for example 4 + 1
 * against a target of 5.
 */
using UnityEngine;

public class KMSpecialToysCollection : KMAchievement {
    //---serialized variables
    public int _count;
    
    //---mustoverride methods
    public override void Check() {
        this._isMet = KMPlayer.instance.overallSpecialToysCollected + KMPlayer.instance.gameSession.collectedSpecialToys >= this._count;
    }

}
