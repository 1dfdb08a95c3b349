/*
 * Applies hook stats for the current powerup level. Every array is indexed by the level's numeric
 * value, so each array needs an entry for every level in use. The chosen values are copied into
 * the game session, and the level also becomes the hook's sprite index.
 */
using UnityEngine;

public class KMHookPowerup : KMPowerup
{
    public int[] _maxCapacities;

    public float []_descendSpeed;
    public float []_descendSpeedMultuplier;
    public float []_ascendSpeed;
    public float []_ascendSpeedMultiplier;
    public float[] _sideSpeed;

    public override void ActivatePowerup()
    {
        KMImportantObjects.instance.hook.hookSpriteIndex = (int)level;
        base.ActivatePowerup();
        KMPlayer.instance.gameSession.descendSpeed = _descendSpeed[(int)level];
        KMPlayer.instance.gameSession.descendSpeedMultiplier = _descendSpeedMultuplier[(int)level];
        KMPlayer.instance.gameSession.ascendSpeed = _ascendSpeed[(int)level];
        KMPlayer.instance.gameSession.ascendSpeedMultiplier = _ascendSpeedMultiplier[(int)level];
        KMPlayer.instance.gameSession.sideSpeed = _sideSpeed[(int)level];
        KMPlayer.instance.gameSession.maxToysCapacity = _maxCapacities[(int)level];
    }
    public override void DeactivatePowerup()
    {
        // Only descendSpeed is cleared; the other session values keep what ActivatePowerup set.
        KMPlayer.instance.gameSession.descendSpeed = 0;
    }
}
