/*
 * Doubles toy points while active by setting the session multiplier that the item collector
 * applies to each catch, and sets it back to 1 on deactivation.
 */
using UnityEngine;

public class KMDoubleOrNothingPowerup : KMPowerup
{
    public override void ActivatePowerup()
    {
        base.ActivatePowerup();
        KMPlayer.instance.gameSession.toyPointsMultiplier = 2;
    }
    public override void DeactivatePowerup()
    {
        KMPlayer.instance.gameSession.toyPointsMultiplier = 1;
    }
}
