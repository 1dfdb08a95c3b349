/*
 * Sets the session's maximum depth multiplier to the level's value on activation and resets it to
 * 0 on deactivation.
 */
using UnityEngine;

public class KMReelPowerup : KMPowerup {
    public float[] _maxDepths;

    public override void ActivatePowerup()
    {
        base.ActivatePowerup();
        KMPlayer.instance.gameSession.maxDepthMultiplier = _maxDepths[(int)level];
    }
    
    public override void DeactivatePowerup()
    {
        KMPlayer.instance.gameSession.maxDepthMultiplier = 0f;
    }
}
