/*
 * Keeps the player's persistent progress in one Data struct. Read-only properties expose it, and
 * methods change it and raise matching events. Finished game sessions and completed image
 * challenges arrive through handlers, which are subscribed when the lazy gameSession and
 * imageChallenge properties first create those objects. Data is a struct holding collection
 * references, so copies of it share the same dictionaries and sets. CreateUnion merges two saves
 * into fresh collections.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The player's stored progress: coins, statistics, owned power-ups, achievements, hints and
/// unlocks, plus the running game session and the toy chest challenge.
/// </summary>
public class KMPlayer : MonoBehaviour
{
    /// <summary>
    /// Copying a Data copies the counts but shares the collections, so a change made through one
    /// copy's dictionary or set shows in the other.
    /// </summary>
    public struct Data
    {
        public int _coinsCount;
        public int _highScore;
        public int _mostCoinsCollected;
        public int _mostToysCollected;
        public int _overallGCCollected;
        public int _overallRCCollected;
        public int _overallBCCollected;
        public int _overallKCCollected;
        public int _overallSmallToysCollected;
        public int _overallMediumToysCollected;
        public int _overallHeavyToysCollected;
        public int _overallSpecialToysCollected;
        public Dictionary<string, KMPowerup.Level> _powerupUpgrades;
        public Dictionary<string, int> _powerupUsages;
        public HashSet<string> _completedAchievements;
        public HashSet<string> _acceptedHints;
        public HashSet<string> _unlocks;

        /// <summary>
        /// As in ImageChallenge.Data, the bool only forces the collections to be allocated.
        /// </summary>
        public Data(bool fakeParam)
        {
            _coinsCount = _highScore = _mostCoinsCollected = _mostToysCollected = 0;
            _overallGCCollected = _overallRCCollected = _overallBCCollected = _overallKCCollected = 0;
            _overallSmallToysCollected = _overallMediumToysCollected = _overallHeavyToysCollected = _overallSpecialToysCollected = 0;
            _powerupUpgrades = new Dictionary<string, KMPowerup.Level>();
            _powerupUsages = new Dictionary<string, int>();
            _completedAchievements = new HashSet<string>();
            _acceptedHints = new HashSet<string>();
            _unlocks = new HashSet<string>();
        }

        /// <summary>
        /// Merges two saves: every count and power-up level takes the larger side, sets are united.
        /// </summary>
        public Data CreateUnion(Data otherData)
        {
            // Starts from fresh collections, so the result shares none with either input.
            var forReturn = new Data(false);
            // Takes the maximum, not the sum. For example, 300 coins on one side and 250 on the
            // other give 300, not 550.
            forReturn._coinsCount = Mathf.Max(_coinsCount, otherData._coinsCount);
            forReturn._highScore = Mathf.Max(_highScore, otherData._highScore);
            forReturn._mostCoinsCollected = Mathf.Max(_mostCoinsCollected, otherData._mostCoinsCollected);
            forReturn._mostToysCollected = Mathf.Max(_mostToysCollected, otherData._mostToysCollected);
            forReturn._overallGCCollected = Mathf.Max(_overallGCCollected, otherData._overallGCCollected);
            forReturn._overallRCCollected = Mathf.Max(_overallRCCollected, otherData._overallRCCollected);
            forReturn._overallBCCollected = Mathf.Max(_overallBCCollected, otherData._overallBCCollected);
            forReturn._overallKCCollected = Mathf.Max(_overallKCCollected, otherData._overallKCCollected);
            forReturn._overallSmallToysCollected = Mathf.Max(_overallSmallToysCollected, otherData._overallSmallToysCollected);
            forReturn._overallMediumToysCollected = Mathf.Max(_overallMediumToysCollected, otherData._overallMediumToysCollected);
            forReturn._overallHeavyToysCollected = Mathf.Max(_overallHeavyToysCollected, otherData._overallHeavyToysCollected);
            forReturn._overallSpecialToysCollected = Mathf.Max(_overallSpecialToysCollected, otherData._overallSpecialToysCollected);

            // Both sides go through the same loop. A key present on either side ends with the
            // higher value: 4 usages on one side and 7 on the other give 7.
            foreach (var source in new Data[] { this, otherData })
            {
                foreach (KeyValuePair<string, KMPowerup.Level> pair in source._powerupUpgrades)
                {
                    KMPowerup.Level level;
                    // Levels are compared by their enum values, so a member with a larger value
                    // counts as higher.
                    if (!forReturn._powerupUpgrades.TryGetValue(pair.Key, out level) || level < pair.Value)
                        forReturn._powerupUpgrades[pair.Key] = pair.Value;
                }
                foreach (KeyValuePair<string, int> pair in source._powerupUsages)
                {
                    int usages;
                    if (!forReturn._powerupUsages.TryGetValue(pair.Key, out usages) || usages < pair.Value)
                        forReturn._powerupUsages[pair.Key] = pair.Value;
                }
                forReturn._completedAchievements.UnionWith(source._completedAchievements);
                forReturn._acceptedHints.UnionWith(source._acceptedHints);
                forReturn._unlocks.UnionWith(source._unlocks);
            }
            return forReturn;
        }
    }

    private static KMPlayer _instance;

    /// <summary>
    /// Starts as a new player's data, so a player that never loads a save still owns Hook and Reel.
    /// </summary>
    private Data _data = NewPlayerData();
    private KMGameSession _gameSession;
    private ImageChallenge _imageChallenge;

    public delegate void KMPlayer_AllDataChanged();
    public event KMPlayer_AllDataChanged event_KMPlayer_AllDataChanged;
    public delegate void KMPlayer_CoinsCountChanged();
    public event KMPlayer_CoinsCountChanged event_KMPlayer_CoinsCountChanged;
    public delegate void KMPlayer_PowerupsChanged();
    public event KMPlayer_PowerupsChanged event_KMPlayer_PowerupsChanged;
    public delegate void KMPlayer_PowerupLevelChanged(KMPowerup powerup, KMPowerup.Level level);
    public event KMPlayer_PowerupLevelChanged event_KMPlayer_PowerupLevelChanged;
    public delegate void KMPlayer_UnlocksChanged();
    public event KMPlayer_UnlocksChanged event_KMPlayer_UnlocksChanged;
    public delegate void KMPlayer_AchievementCompleted(string id);
    public event KMPlayer_AchievementCompleted event_KMPlayer_AchievementCompleted;

    #region --set/get
    public static KMPlayer instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<KMPlayer>();
                if (_instance == null)
                {
                    _instance = new GameObject("KMPlayer").AddComponent<KMPlayer>();
                }
            }
            return _instance;
        }
    }

    public static KMPlayer existingInstance
    {
        get { return _instance; }
    }

    /// <summary>
    /// Created and subscribed on the first read only, so the handler is attached once per session
    /// object.
    /// </summary>
    public KMGameSession gameSession
    {
        get
        {
            if (_gameSession == null)
            {
                _gameSession = new KMGameSession();
                _gameSession.event_KMGameSession_SessionFinishedNormally += handler_KMGameSession_SessionFinishedNormally;
            }
            return _gameSession;
        }
    }

    public ImageChallenge imageChallenge
    {
        get
        {
            if (_imageChallenge == null)
            {
                // Created on the first read, like the session, so the reward handler is attached
                // once.
                _imageChallenge = new ImageChallenge();
                _imageChallenge.event_ImageChallenge_Completed += handler_ImageChallenge_Completed;
            }
            return _imageChallenge;
        }
    }

    /// <summary>
    /// Setting replaces the data without an event; callers then call NotifyAllDataChanged.
    /// </summary>
    public Data data
    {
        // The getter returns a struct copy. Changing its counts leaves the player untouched, while
        // adding to its collections changes the player's.
        get { return _data; }
        set { _data = value; }
    }

    public int coinsCount { get { return _data._coinsCount; } }
    public int highScore { get { return _data._highScore; } }
    public int mostCoinsCollected { get { return _data._mostCoinsCollected; } }
    public int mostToysCollected { get { return _data._mostToysCollected; } }
    public int overallGCCollected { get { return _data._overallGCCollected; } }
    public int overallRCCollected { get { return _data._overallRCCollected; } }
    public int overallBCCollected { get { return _data._overallBCCollected; } }
    public int overallKCCollected { get { return _data._overallKCCollected; } }
    public int overallSmallToysCollected { get { return _data._overallSmallToysCollected; } }
    public int overallMediumToysCollected { get { return _data._overallMediumToysCollected; } }
    public int overallHeavyToysCollected { get { return _data._overallHeavyToysCollected; } }
    public int overallSpecialToysCollected { get { return _data._overallSpecialToysCollected; } }
    /// <summary>
    /// These return the player's own collections, so changes made through them raise no events.
    /// </summary>
    public Dictionary<string, KMPowerup.Level> powerupUpgrades { get { return _data._powerupUpgrades; } }
    public Dictionary<string, int> powerupUsages { get { return _data._powerupUsages; } }
    public HashSet<string> completedAchievements { get { return _data._completedAchievements; } }
    public HashSet<string> acceptedHints { get { return _data._acceptedHints; } }
    public HashSet<string> unlocks { get { return _data._unlocks; } }

    /// <summary>
    /// One point of score multiplier for each owned non-consumable store product.
    /// </summary>
    public int iapMultiplierBonus
    {
        get
        {
            // Returns 0 without creating a store manager when none exists.
            if (KMIAPManager.existingInstance == null)
                return 0;
            HashSet<string> owned = KMIAPManager.instance.OwnedProducts();
            int bonus = 0;
            // For example, two owned non-consumables and one owned consumable give a bonus of 2.
            foreach (KMIAPProduct product in KMIAPManager.instance.AvailableProducts())
            {
                if (!product._isConsumable && owned.Contains(product._id))
                    bonus++;
            }
            return bonus;
        }
    }
    #endregion

    #region --public
    public bool HasPowerup(string id)
    {
        // Ownership means having a key. An owned BASIC power-up therefore differs from an unowned
        // one, even though PowerupLevel returns BASIC for both.
        return _data._powerupUpgrades.ContainsKey(id);
    }

    public KMPowerup.Level PowerupLevel(string id)
    {
        KMPowerup.Level level;
        // An unowned power-up reads as BASIC.
        return _data._powerupUpgrades.TryGetValue(id, out level) ? level : KMPowerup.Level.BASIC;
    }

    /// <summary>
    /// Buys the power-up at BASIC for _prices[0], or raises it one level for _prices[level + 1].
    /// Callers check the coins first.
    /// </summary>
    public void UpgradePowerUp(string id)
    {
        KMPowerup pf = KMPowerupManager.instance.powerupPF(id);
        KMPowerup.Level newLevel = KMPowerup.Level.BASIC;
        // The first purchase costs _prices[0]. After that, the price index is the enum value of
        // the level being bought.
        int price = pf._prices[0];
        if (HasPowerup(id))
        {
            newLevel = PowerupLevel(id) + 1;
            price = pf._prices[(int)newLevel];
        }
        _data._powerupUpgrades[id] = newLevel;
        // Nothing checks the coins here, so the count goes below zero if the caller did not check
        // first.
        _data._coinsCount -= price;

        // Events go out in the order coins, power-ups, then level, and all run after the data has
        // changed.
        if (event_KMPlayer_CoinsCountChanged != null)
            event_KMPlayer_CoinsCountChanged();
        if (event_KMPlayer_PowerupsChanged != null)
            event_KMPlayer_PowerupsChanged();
        if (event_KMPlayer_PowerupLevelChanged != null)
            event_KMPlayer_PowerupLevelChanged(pf, newLevel);
    }

    public void AddCoins(int count)
    {
        // A negative count subtracts, with no lower bound.
        _data._coinsCount += count;
        if (event_KMPlayer_CoinsCountChanged != null)
            event_KMPlayer_CoinsCountChanged();
    }

    public bool IsUnlocked(string unlockName)
    {
        return _data._unlocks.Contains(unlockName);
    }

    public void Unlock(string unlockName)
    {
        // Adding a name that is already present leaves the set unchanged but still raises the
        // event.
        _data._unlocks.Add(unlockName);
        if (event_KMPlayer_UnlocksChanged != null)
            event_KMPlayer_UnlocksChanged();
    }

    public bool IsAchievementCompleted(string id)
    {
        return _data._completedAchievements.Contains(id);
    }

    public void CompleteAchievement(string id)
    {
        // A repeated call leaves the set unchanged, but the reward below is paid again.
        _data._completedAchievements.Add(id);
        // AddCoins raises the coin event before the achievement event goes out.
        AddCoins(KMAchievementManager.instance.GetAchievement(id)._reward);
        if (event_KMPlayer_AchievementCompleted != null)
            event_KMPlayer_AchievementCompleted(id);
    }

    public void ResetStatistics()
    {
        // Resets to new-player data with Hook and Reel at BASIC and raises no event, so listeners
        // keep the old values until NotifyAllDataChanged.
        _data = NewPlayerData();
    }

    public void NotifyAllDataChanged()
    {
        // Only the all-data and coin events go out, so power-up and unlock listeners have to react
        // to all-data to catch a replaced save.
        if (event_KMPlayer_AllDataChanged != null)
            event_KMPlayer_AllDataChanged();
        if (event_KMPlayer_CoinsCountChanged != null)
            event_KMPlayer_CoinsCountChanged();
    }
    #endregion

    #region --private
    /// <summary>
    /// A new player owns the basic hook and reel; without them a round never dives.
    /// </summary>
    private static Data NewPlayerData()
    {
        // The argument only makes the constructor allocate the collections that the two lines
        // below fill.
        var newData = new Data(true);
        newData._powerupUpgrades["Hook"] = KMPowerup.Level.BASIC;
        newData._powerupUpgrades["Reel"] = KMPowerup.Level.BASIC;
        return newData;
    }

    /// <summary>
    /// Adds the round to the stored statistics. Only the coin event is raised: the session keeps
    /// its counters until the next reset and the achievements add them to these totals, so a
    /// re-check now would count the round twice.
    /// </summary>
    private void handler_KMGameSession_SessionFinishedNormally()
    {
        KMGameSession session = gameSession;
        // The comparison is strict, so only a new high score is stored and published. Matching the
        // old best does neither.
        if (session.totalScore > _data._highScore)
        {
            _data._highScore = session.totalScore;
            KMGameCenterManager.instance.PublishScore(_data._highScore);
        }
        // Special toys are left out of the most-toys count, though they still add to their own
        // overall total below.
        int toys = session.collectedLightToys + session.collectedMediumToys + session.collectedHeavyToys;
        // The best uses the gold value collected, while the overall gold total below counts coins.
        _data._mostCoinsCollected = Mathf.Max(_data._mostCoinsCollected, session.collectedGoldValue);
        _data._mostToysCollected = Mathf.Max(_data._mostToysCollected, toys);
        _data._overallGCCollected += session.collectedGoldCoins;
        _data._overallRCCollected += session.collectedRedCoins;
        _data._overallBCCollected += session.collectedBlueCoins;
        _data._overallKCCollected += session.collectedZallevikCoins;
        _data._overallSmallToysCollected += session.collectedLightToys;
        _data._overallMediumToysCollected += session.collectedMediumToys;
        _data._overallHeavyToysCollected += session.collectedHeavyToys;
        _data._overallSpecialToysCollected += session.collectedSpecialToys;
        foreach (KeyValuePair<string, int> pair in session.powerupUsages)
        {
            int usages;
            // TryGetValue leaves usages at 0 for a missing key, so a power-up's first use stores
            // the session's count as it is.
            _data._powerupUsages.TryGetValue(pair.Key, out usages);
            _data._powerupUsages[pair.Key] = usages + pair.Value;
        }
        // This runs last, so coin listeners see the statistics already updated.
        AddCoins(session.collectedGoldValue);
    }

    /// <summary>
    /// Pays the completed picture's reward.
    /// </summary>
    private void handler_ImageChallenge_Completed(KMSpecialToy specialToyPF)
    {
        // The reward comes from the special toy prefab passed in by the challenge.
        AddCoins(specialToyPF._reward);
    }
    #endregion
}
