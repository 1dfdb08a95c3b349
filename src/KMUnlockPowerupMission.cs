/*
 * Done once the player owns the powerup at the required level or higher; nothing in this class
 * clears the flag again.
 */
using UnityEngine;

public class KMUnlockPowerupMission : KMMission
{
    public KMPowerup _powerup;
    public KMPowerup.Level _level;

    public override void CheckObjectives()
    {
         if (KMPlayer.instance.HasPowerup(_powerup._id) && (int)KMPlayer.instance.PowerupLevel(_powerup._id) >= (int)_level)
         {
             isDone = true;
         }
    }
}
