/*
 * Base for missions that count collected items toward a target. Subclasses raise _collectedCount
 * from hook events, and CheckObjectives marks the mission done once the count reaches _count. The
 * count is exposed as the only mission value, at index 0, so it can be read out and restored.
 */
using UnityEngine;

public class KMCollectItemMission : KMMission
{
    public KMPowerup.Level _hookPowerup;
    public bool _usingMagnet;
    public int _count;
    protected int _collectedCount;

    protected bool IsHookAndMagnetValid()
    {
        // When a magnet is required, a catch is rejected only if some other powerup is active;
        // with no powerup active, the catch still counts.
        if (_usingMagnet && KMPowerupManager.instance.activePowerup != null && KMPowerupManager.instance.activePowerup._id != "Magnet")
        {
            return false;
        }
        // The player's Hook level must be at least _hookPowerup in enum order; for example, an
        // UPGRADE1 requirement rejects catches made with a BASIC hook.
        if (KMPlayer.instance.PowerupLevel("Hook") < _hookPowerup)
        {
            return false;
        }
        return true;
    }

    public override void CheckObjectives()
    {
        if (_collectedCount >= _count)
        {
            isDone = true;
        }
    }

    public override void Reset()
    {
        base.Reset();
        _collectedCount = 0;
    }

    public override int GetValuesCount()
    {
        return 1;
    }

    // it should return things, neded to be stored
    public override int GetMissionValue(int valueIndex)
    {
        if (valueIndex != 0)
            Debug.LogError("invalid call");
        // Logs an error for any index other than 0 but still returns the count.
        return _collectedCount;
    }
    public override void SetMissionValue(int valueIndex, int intValue)
    {
        // The index is ignored; the value always replaces the collected count.
        _collectedCount = intValue;
    }
}
