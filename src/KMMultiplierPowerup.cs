/*
 * On activation, adds the level's multiplier minus one to the session's total score multiplier;
 * deactivation only logs.
 */
using UnityEngine;

public class KMMultiplierPowerup : KMPowerup {
    public int[] _multipliers;

    public override void ActivatePowerup()
    {
        base.ActivatePowerup();
        // A multiplier of 3 at this level adds 2 to the total.
        KMPlayer.instance.gameSession.totalScoreMultiplier += (_multipliers[(int)level] - 1);
    }
    
    public override void DeactivatePowerup()
    {
		Debug.Log("deactivate");
    }
}
