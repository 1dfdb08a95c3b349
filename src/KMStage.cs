/*
 * Holds the bathtub's toy and coin lists, which other scripts fill through Add and Remove, and
 * populates the tub each round. RestartStage destroys the previous round's objects and carries
 * over any toys DropSomeToys added since. It then spawns toys, coins by chance, mines, floating
 * copies of owned collectible power-ups and sometimes the special toy, and finally resets the
 * water. Every spawn goes through Spawn, which places it under _coinsParentGO. SetupStage
 * repositions the bottom and the border line before refilling.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The bathtub's contents: keeps the swimming toys and coins, and fills the water for each round
/// from Balancing.stage.
/// </summary>
public class KMStage : MonoBehaviour
{
    private static KMStage _instance;

    /// <summary>
    /// Parent of every spawned object, toys and mines included, not only coins.
    /// </summary>
    public GameObject _coinsParentGO;
    public GameObject _mineExplosionPF;
    public ParticleSystem _toyParticleSystem;
    public Transform _leftHotWaterTransform;
    public Transform _rightHotWaterTransform;
    public UIWidget[] _freezeSprites;

    public KMToy[] _toyPFs;
    public KMCoin[] _coinPFs;
    /// <summary>
    /// Tries per coin prefab each round; each try succeeds with that prefab's _probability, so 10
    /// tries at 0.3 give 3 coins on average.
    /// </summary>
    public int _coinsInAKind;
    public KMMine _minePF;
    public int _minesCount;
    public KMSpecialToy _specialToyPF;
    public KMSpecialToyCounter _specialToyCounter;
    public Transform _borderLine;
    public Transform _bottomTransform;

    public delegate void KMStage_RemoveToy(KMToy toy);
    public event KMStage_RemoveToy event_KMStage_RemoveToy;

    private List<KMToy> _toys = new List<KMToy>();
    private List<KMCoin> _coins = new List<KMCoin>();
    /// <summary>
    /// What the rounds spawned, and the toys dropped in for the round about to start, which the
    /// following RestartStage keeps.
    /// </summary>
    private List<GameObject> _spawnedGOs = new List<GameObject>();
    private List<GameObject> _droppedGOs = new List<GameObject>();

    public static KMStage instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<KMStage>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Stays null until instance has been read, because Awake never stores the component.
    /// </summary>
    public static KMStage existingInstance
    {
        get
        {
            return _instance;
        }
    }

    /// <summary>
    /// Returns the live list, not a copy; changes made through it skip RemoveToy's event.
    /// </summary>
    public List<KMToy> toys
    {
        get
        {
            return _toys;
        }
    }

    public List<KMCoin> coins
    {
        get
        {
            return _coins;
        }
    }

    void Awake()
    {
        // The toy chest needs the special toy's atlas before progress loads.
        KMPlayer.instance.imageChallenge.ResetChallenge(_specialToyPF);
    }

    public void AddToy(KMToy toy)
    {
        _toys.Add(toy);
    }

    public void RemoveToy(KMToy toy)
    {
        _toys.Remove(toy);
        // The event fires even when the toy was not in the list, since Remove's result is not
        // checked.
        if (event_KMStage_RemoveToy != null)
        {
            event_KMStage_RemoveToy(toy);
        }
    }

    public void AddCoin(KMCoin coin)
    {
        _coins.Add(coin);
    }

    public void RemoveCoin(KMCoin coin)
    {
        _coins.Remove(coin);
    }

    public void RestartStage()
    {
        foreach (GameObject go in _spawnedGOs)
        {
            // Unity's null comparison is true for objects that other code has already destroyed
            // during the round, and the check skips them.
            if (go != null)
            {
                Destroy(go);
            }
        }
        _spawnedGOs.Clear();
        // Runs after the destroy loop, so dropped toys outlive this restart and are destroyed at
        // the next one.
        _spawnedGOs.AddRange(_droppedGOs);
        _droppedGOs.Clear();

        foreach (KMToy toyPF in _toyPFs)
        {
            // Every prefab gets _toysInAKind copies, e.g. 4 prefabs at 3 each give 12 toys, each
            // at its prefab's depth and a random x within its own limits.
            for (int i = 0; i < Balancing.stage._toysInAKind; i++)
            {
                KMToy toy = Spawn(toyPF.gameObject, _spawnedGOs).GetComponent<KMToy>();
                toy.transform.position = new Vector3(Random.Range(toy.minX, toy.maxX), toy._depth);
            }
        }
        foreach (KMCoin coinPF in _coinPFs)
        {
            for (int i = 0; i < _coinsInAKind; i++)
            {
                // A probability of 0 never spawns and one above 1 always does.
                if (Random.Range(0f, 1f) < coinPF._probability)
                {
                    SpawnInBand(coinPF.gameObject, coinPF._minimalDepth, coinPF._maximalDepth);
                }
            }
        }
        for (int i = 0; i < _minesCount; i++)
        {
            SpawnInBand(_minePF.gameObject, _minePF._minimalDepth, _minePF._maximalDepth);
        }
        foreach (KMPowerup powerupPF in KMPowerupManager.instance._powerupPFs)
        {
            // Only collectible power-ups the player owns float in the tub; each floating copy is
            // told its power-up prefab.
            if (powerupPF._isCollectible && KMPlayer.instance.HasPowerup(powerupPF._id))
            {
                GameObject floatingPowerup = SpawnInBand(KMPowerupManager.instance._floatingPowerupPF.gameObject, powerupPF._minimalDepth, powerupPF._maximalDepth);
                floatingPowerup.GetComponent<KMFloatingPowerup>().powerupPF = powerupPF;
            }
        }
        // The counter is reset only when the special toy actually spawns.
        if (_specialToyCounter.IsSpecialToyAvailable() && !KMPlayer.instance.imageChallenge.IsCompleted())
        {
            // The special toy replaces KMToy.Awake, so it neither registers itself nor sets its
            // patrol limits.
            KMSpecialToy specialToy = Spawn(_specialToyPF.gameObject, _spawnedGOs).GetComponent<KMSpecialToy>();
            AddToy(specialToy);
            // Width 10 gives an x anywhere from -5 to 5, centred on 0.
            specialToy.transform.position = new Vector3(Random.Range(-Balancing.stage._widthOfStage / 2, Balancing.stage._widthOfStage / 2), specialToy._depth);
            _specialToyCounter.ResetCounter();
        }
        // Last step, so a restart also stops any draining or rising left over from the previous
        // round.
        KMWater.instance.ResetWater();
    }

    /// <summary>
    /// Toys thrown in from just above the full water's surface (y 0) as a round starts.
    /// </summary>
    public void DropSomeToys()
    {
        for (int i = 0; i < Balancing.stage._toysThrownDown; i++)
        {
            KMToy toy = Spawn(_toyPFs[Random.Range(0, _toyPFs.Length)].gameObject, _droppedGOs).GetComponent<KMToy>();
            // Heights of 1 to 3 put the toys above the full surface at 0, so they fall in; the int
            // overload of Random.Range excludes _toyPFs.Length, so the index stays valid.
            toy.transform.position = new Vector3(Random.Range(toy.minX, toy.maxX), Random.Range(1f, 3f));
        }
    }

    public void ReplaceBorderLine()
    {
        // Depth grows downward from the surface at 0, so a maximum hook depth of 8 puts the line
        // at y -8.
        _borderLine.position = new Vector3(_borderLine.position.x, -KMPlayer.instance.gameSession.maxHookDepth, _borderLine.position.z);
    }

    /// <summary>
    /// Tester panel's Apply: bottom and border line moved to the edited heights, then a fresh fill.
    /// </summary>
    public void SetupStage()
    {
        // Places the bottom at minus the total water height, the same floor KMWater drains down
        // to.
        _bottomTransform.position = new Vector3(_bottomTransform.position.x, -Balancing.stage.totalHeightOfWater(), _bottomTransform.position.z);
        ReplaceBorderLine();
        RestartStage();
    }

    /// <summary>
    /// The list passed in decides the object's fate: _spawnedGOs objects die at the next
    /// RestartStage, while _droppedGOs objects survive it once.
    /// </summary>
    private GameObject Spawn(GameObject prefab, List<GameObject> spawned)
    {
        GameObject go = NGUITools.AddChild(_coinsParentGO, prefab);
        spawned.Add(go);
        return go;
    }

    private GameObject SpawnInBand(GameObject prefab, float minimalDepth, float maximalDepth)
    {
        GameObject go = Spawn(prefab, _spawnedGOs);
        // The depth band is negated to lie below the surface, e.g. a band of 2 to 5 gives a y
        // between -2 and -5.
        go.transform.position = new Vector3(Random.Range(-Balancing.stage._widthOfStage / 2, Balancing.stage._widthOfStage / 2), -Random.Range(minimalDepth, maximalDepth));
        return go;
    }
}
