/*
 * Holds the game's tuning data in one scene component and exposes it through static properties, so
 * callers write Balancing.Toy or Balancing.stage instead of keeping a reference. The first static
 * access finds the scene object named "Balancing", caches its Balancing component and returns the
 * requested serialized block. The coin, toy and upgrade blocks store parallel arrays and read them
 * by casting an enum to an index. The stage block derives total water height and drain speed from
 * its own fields.
 */
using UnityEngine;

public class Balancing : MonoBehaviour
{   
    #region --static variables
    /// <summary>
    /// Cached scene component, filled lazily by Instance; stays null until a lookup succeeds.
    /// </summary>
    private static Balancing instance;
    #endregion

    #region --enums
    public enum DataSource {
        This = 0,
        LocalMemory,
        Server,
    };
    #endregion
    
    #region --serialized variables
    public DataSource loadBalancingFrom;
    public ToyBalancing toyBalancing;
    public CoinBalancing coinBalancing;
    public PowerUpBalancing powerUpBalancing;
    public UpgradesBalancing upgradesBalancing;
    public KMStageBalancing _stageBalancing;
    #endregion

    #region --set/get
    /// <summary>
    /// When the cache is null it searches the scene by object name; this includes a destroyed
    /// component, which Unity compares equal to null. On failure it logs an error and returns null
    /// without caching anything, so every later access repeats the GameObject.Find search.
    /// </summary>
    private static Balancing Instance {
        get {
            if (instance == null) { 
                GameObject balancingObject = GameObject.Find("Balancing");
                if (balancingObject != null) {
                    instance = balancingObject.GetComponent<Balancing>();
                    if (instance != null) {
                        return instance;
                    } else {
                        Debug.LogError("Balancing Object on scene does not have BalancingManager component");
                        return null;
                    }
                }
                else
                {
                    Debug.LogError("Can't find Balancing Object on scene");
                    return null;
                }
            }
            else
            {
                return instance;
            }
        }
    }

    #region --toy

    /// <summary>
    /// Each static accessor dereferences Instance directly, so the Balancing object must be in the
    /// scene when the accessor is first called.
    /// </summary>
    public static ToyBalancing Toy {
        get {
            return Instance.toyBalancing;
        }
    }
    #endregion
    #region --coin
    public static CoinBalancing Coin {
        get {
            return Instance.coinBalancing;
        }
    }
    #endregion
    #region --powerup
    public static PowerUpBalancing PowerUp {
        get {
            return Instance.powerUpBalancing;
        }
    }
    #endregion
    #region --upgrade
    public static UpgradesBalancing Upgrades {
        get {
            return Instance.upgradesBalancing;
        }
    }
    #endregion
    #region --stage
    public static KMStageBalancing stage {
        get {
            return Instance._stageBalancing;
        }
    }
    #endregion
    #endregion
}

#region --Coin
[System.Serializable]
public class CoinBalancing
{
    /// <summary>
    /// Members double as indices into coinValues and coinProbability, so Gold reads slot 0 and
    /// Zallevik slot 3; each array needs at least four entries.
    /// </summary>
    public enum Type
    {
        Gold = 0,
        Red,
        Blue,
        Zallevik,
    };
    #region --serialized variables
    public CoinBalancing.Type coins;
    public int[] coinValues;
    public float[] coinProbability;
    #endregion
    #region -- public methods
    /// <summary>
    /// Casts the enum to an index, so Red reads coinValues[1]; an array shorter than the enum range
    /// throws IndexOutOfRangeException.
    /// </summary>
    public int GetValue(CoinBalancing.Type type)
    {
        return coinValues[(int)type];
    }
    public float GetProbability(CoinBalancing.Type type)
    {
        return coinProbability[(int)type];
    }
    #endregion
}
#endregion

#region --KMStageBalancing
[System.Serializable]
public class KMStageBalancing {
    #region --serialized variables
    /// <summary>
    /// These initializers are only defaults; values serialized on the Balancing component replace
    /// them.
    /// </summary>
    public float _heightOfSingleZone                    = 4.0f;
    public float _widthOfStage                          = 2.0f;
    public int _menuOrthoSize                           = 720;
    public int _gameplayOrthoSize                       = 480;
    public float _stageDuration                         = 0.01f;
    public float _waterWaveHeight                       = 0.1f;
    public int _toysInAKind                             = 10;
    public int _toysThrownDown                          = 5;
    public float _toyFreeHeight                         = 1000.0f;
    public float _bathtubBottomHeight                   = 1000.0f;
    public float _toyBounceChance                       = 10.0f;
    #endregion
    #region --public
    /// <summary>
    /// Three zones plus the free and bottom bands; with the defaults this is 3*4 + 1000 + 1000 =
    /// 2012.
    /// </summary>
    public float totalHeightOfWater() {
        return (3.0f*_heightOfSingleZone + _toyFreeHeight + _bathtubBottomHeight);
    }
    /// <summary>
    /// Height per unit of stage time: the defaults give 2012 / 0.01 = 201200. A zero _stageDuration
    /// yields float Infinity rather than throwing.
    /// </summary>
    public float waterDrainSpeed() {
        return totalHeightOfWater() / _stageDuration;
    }
    #endregion
}
#endregion

#region --PowerUp
[System.Serializable]
public class PowerUpBalancing {
    #region --serialized variables
    public float showerTime;
    public int showerPrice;

    public float magnetTime;
    public int magnetPrice;

    public float hotWaterTime;
    public int hotWaterPrice;

    public float coldWaterTime;
    public int coldWaterPrice;

    public float doubleHookTime;

    public float goldenToyTime;

    public float genieTime;
    #endregion
}
#endregion

#region --Toy
[System.Serializable]
public class ToyBalancing
{
    /// <summary>
    /// Small, Medium and Heavy index slots 0 to 2 of every toy array below, so all six arrays must
    /// keep the same order and hold at least three entries.
    /// </summary>
    public enum Type
    {
        Small = 0,
        Medium,
        Heavy,
    };
    #region --serialized variables
    public ToyBalancing.Type toys;
    public float outsideWaterDrag;
    public string[] toyTags;
    public float[] toyWeights;
    public float[] toyBreakForces;
    public float[] toyDrags;
    public int[] toyPoints;
    public float[] toyProbability;
    #endregion
    #region --public methods
    public string GetTag(ToyBalancing.Type type)
    {
        return toyTags[(int)type];
    }
    public float GetWeight(ToyBalancing.Type type)
    {
        return toyWeights[(int)type];
    }
    public float GetBreakForce(ToyBalancing.Type type)
    {
        return toyBreakForces[(int)type];
    }
    public float GetDrag(ToyBalancing.Type type)
    {
        return toyDrags[(int)type];
    }
    public int GetPoints(ToyBalancing.Type type)
    {
        return toyPoints[(int)type];
    }
    public float GetToyProbability(ToyBalancing.Type type)
    {
        return toyProbability[(int)type];
    }
    #endregion
}
#endregion

#region --Upgrade
[System.Serializable]
public class UpgradesBalancing
{
    /// <summary>
    /// normalHook through hook4 map to indices 0 to 4 of the per-level arrays, so each array needs
    /// five entries for every level to be readable.
    /// </summary>
    public enum HookUpgrades
    {
        normalHook = 0,
        hook1,
        hook2,
        hook3,
        hook4,
    }

    #region --serialized variables
    public UpgradesBalancing.HookUpgrades upgrades;
    public float outsideWaterPullMultiply;
    public float outsideWaterDrag;
    public int[] maxToysAttached;
    public float[] sideMovementsForce;
    public float[] releasedForce;
    public float[] pullForce;
    public float[] breakForce;
    public float[] drag;
    #endregion
    #region --public methods
    public int GetMaxToysAttached(UpgradesBalancing.HookUpgrades upgrade)
    {
        return maxToysAttached[(int)upgrade];
    }
    public float GetSideForce(UpgradesBalancing.HookUpgrades upgrade)
    {
        return sideMovementsForce[(int)upgrade];
    }
    public float GetReleasedForce(UpgradesBalancing.HookUpgrades upgrade)
    {
        return releasedForce[(int)upgrade];
    }
    /// <summary>
    /// Returns the pullForce entry for the given level; no separate pressed-force array exists.
    /// </summary>
    public float GetPressedForce(UpgradesBalancing.HookUpgrades upgrade)
    {
        return pullForce[(int)upgrade];
    }
    public float GetBreakForce(UpgradesBalancing.HookUpgrades upgrade)
    {
        return breakForce[(int)upgrade];
    }
    public float GetDrag(UpgradesBalancing.HookUpgrades upgrade)
    {
        return drag[(int)upgrade];
    }
    #endregion
}
#endregion
