/*
 * Base for all powerups, holding per-level inspector data and the activation time from which the
 * remaining time is computed. Each shown override of ActivatePowerup calls this base so the timer
 * starts.
 */
using UnityEngine;

public class KMPowerup : MonoBehaviour
{
    public enum Level
    {
        BASIC = 0,
        UPGRADE1 = 1,
        UPGRADE2 = 2,
        UPGRADE3 = 3,
        UPGRADE4 = 4,
        UPGRADE5 = 5
    }

    public Level _maxLevel;
    public bool _showNextLevelInShop = false;
    public int _orderInShop = 0;
    
    /// <summary>
    /// The per-level arrays are indexed by (int)level, so each needs an entry for every level used,
    /// or the accessors throw.
    /// </summary>
    public string[] _names;
    public string[] _descriptions;
    public int[] _prices;
    public float[] _durations;
    public string _id;
    public string[] _spriteNames;
    
    public bool _isCollectible;
    public KMHook.MoveDirection _spawnAt;
    public float _minimalDepth;
    public float _maximalDepth;

    private float _activationTime;
    /// <summary>
    /// Set by the manager right after instantiation and before ActivatePowerup.
    /// </summary>
    private Level _level = Level.BASIC;

    public Level level {
        get { return _level; }
        set { _level = value; }
    }

    public string powerupName {
        get { return _names[(int)_level]; }
    }
    
    public string description {
        get { return _descriptions[(int)_level]; }
    }
    
    public int price {
        get { return _prices[(int)_level]; }
    }
    
    public float duration {
        get { return _durations[(int)_level]; }
    }

    /// <summary>
    /// Remaining time, clamped to [0, duration]. For example, with duration 30 activated at time
    /// 100, this returns 18 at time 112 and 0 at time 140, which the manager treats as expiry.
    /// </summary>
    public float ttl {
        get {
            float ttl = _durations[(int)_level] - (KMTime.instance._time - _activationTime);
            ttl = Mathf.Clamp(ttl, 0, _durations[(int)_level]);
            return ttl;
        }
    }
    
    public virtual void PrepareResources()
    {
    }

    public virtual void ActivatePowerup() {
        _activationTime = KMTime.instance._time;
    }

    public virtual void DeactivatePowerup()
    {
    }
}
