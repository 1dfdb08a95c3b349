/*
 * On activation, starts the water rising at the level's value taken as a percent of the stage's
 * total water height. For example, 5 with a height of 200 gives a speed of 10, and deactivation
 * sets the speed back to 0.
 */
using UnityEngine;

public class KMShower : KMPowerup
{
    public float[] _waterLevels;

    public override void ActivatePowerup()
    {
        base.ActivatePowerup();

        KMSoundFXPlayer.instance.PlayShowerSound();
        KMWater.instance.waterRisingSpeed = _waterLevels[(int)level] * Balancing.stage.totalHeightOfWater() / 100f;
    }

    public override void DeactivatePowerup()
    {
        base.DeactivatePowerup();
        KMWater.instance.waterRisingSpeed = 0f;
    }
}
