/*
 * Coin-count achievement: met when lifetime coins of the chosen type plus those collected in the
 * current session reach _count.
 */
using UnityEngine;

public class KMCoinsCollection : KMAchievement {
    //---serialized variables
    public KMCoin.Type  _coinType;
    public int          _count;
    
    //---mustoverride methods
    public override void Check() {
        // For example, 90 stored gold plus 10 from this session against a _count of 100 gives 100
        // >= 100, so it is met. An unhandled type logs a warning and leaves _isMet as it was.
        switch (this._coinType) {
            case KMCoin.Type.GOLD : {
                this._isMet = KMPlayer.instance.overallGCCollected + KMPlayer.instance.gameSession.collectedGoldCoins >= this._count;
            } break;
            case KMCoin.Type.RED : {
                this._isMet = KMPlayer.instance.overallRCCollected + KMPlayer.instance.gameSession.collectedRedCoins >= this._count;
            } break;
            case KMCoin.Type.BLUE : {
                this._isMet = KMPlayer.instance.overallBCCollected + KMPlayer.instance.gameSession.collectedBlueCoins >= this._count;
            } break;
            case KMCoin.Type.ZALLEVIK : {
                this._isMet = KMPlayer.instance.overallKCCollected + KMPlayer.instance.gameSession.collectedZallevikCoins >= this._count;
            } break;
            default : {
                Debug.LogWarning("enecpected coin tyoe");
            } break;
        }
    }
}
