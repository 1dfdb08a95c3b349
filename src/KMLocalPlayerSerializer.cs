/*
 * Persists the player's progress to Unity PlayerPrefs and reads it back. InternalSave writes
 * scalar stats under fixed keys, and writes each collection as a count key plus numbered entries
 * (the base key with index 0..count-1 appended). Load reads the same layout into fresh Data
 * objects and merges them with the live data through CreateUnion. It then installs the results on
 * KMPlayer, its image challenge and KMMissionsManager. Save and Load both run the base step first
 * and end by raising their finished notification, and InternalSave is public so another serializer
 * can reuse it.
 */
using System.Collections.Generic;
using UnityEngine;

internal class KMLocalPlayerSerializer : KMPlayerSerializer
{
    static private KMLocalPlayerSerializer _instance = null;

    /// <summary>
    /// Looks up the scene's serializer component on first access and caches it; if none is found an
    /// error is logged and null is returned, and the lookup is retried on the next access.
    /// </summary>
    static public KMLocalPlayerSerializer instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = GameObject.FindObjectOfType<KMLocalPlayerSerializer>();
                if (_instance == null)
                {
                    Debug.LogError(_instance);
                }
            }
            return _instance;
        }
    }
	/// <summary>
	/// Key names shared by InternalSave and Load; renaming one means Load no longer finds values
	/// written under the old name.
	/// </summary>
	static private readonly string CoinsKey = "Coins";
	static private readonly string HighScoreKey = "HighScore";
	static private readonly string MostCoinsCollectedKey = "MostCoinsCollected";
	static private readonly string MostToysCollectedKey = "MostToysCollected";
	static private readonly string OverallGCCollectedKey = "OverallGCCollected";
	static private readonly string OverallRCCollectedKey = "OverallRCCollected";
	static private readonly string OverallBCCollectedKey = "OverallBCCollected";
	static private readonly string OverallKCCollectedKey = "OverallKCCollected";
	static private readonly string OverallSmallToysCollectedKey = "OverallSmallToysCollected";
	static private readonly string OverallMediumToysCollectedKey = "OverallMediumToysCollected";
	static private readonly string OverallHeavyToysCollectedKey = "OverallHeavyToysCollected";
    static private readonly string OverallSpecialToysCollectedKey = "OverallSpecialToysCollected";

	/// <summary>
	/// Collection keys: the Count key holds the number of entries, and each entry sits under the
	/// base key with its index appended, e.g. PowerupID0 and PowerupLevel0.
	/// </summary>
	static private readonly string PowerupsCountKey = "PowerupsCount";
	static private readonly string PowerupIDKey = "PowerupID";
	static private readonly string PowerupLevelKey = "PowerupLevel";

	static private readonly string PowerupUsagesKey = "PowerupUsages";
	static private readonly string PowerupUsedKey = "PowerupUsed";
	static private readonly string PowerupUsedCountKey = "PowerupUsedCount";

	static private readonly string CompletedAchievementsCountKey = "CompletedAchievementsCount";
	static private readonly string CompletedAchievementKey = "CompletedAchievement";

	static private readonly string ImageChallengeCollectedToysKey = "ImageChallengeCollectedToys";
	static private readonly string ImageChallengeCollectedToyIDKey = "ImageChallengeCollectedToyID";
	static private readonly string ImageChallengeClaimedToysKey = "ImageChallengeClaimedToys";
	static private readonly string ImageChallengeClaimedToyIDKey = "ImageChallengeClaimedToyID";

	static private readonly string ImageChallengesClaimedCountKey = "ImageChallengesClaimedCount";
	static private readonly string ImageChallengesClaimedIDKey = "ImageChallengesClaimedID";
	
	static private readonly string AcceptedHintsCountKey = "AcceptedHintsCount";
	static private readonly string AcceptedHintKey = "AcceptedHint";

	static private readonly string MissionsSetIndexKey = "MissionsSetIndex";
	static private readonly string MissionStateKey = "MissionState";
    static private readonly string MissionParameterKey = "MissionParameter";

	static private readonly string UnlocksCountKey = "UnlocksCount";
	static private readonly string UnlockKey = "Unlock";
	
	/// <summary>
	/// Writing happens synchronously, so the finished-saving notice follows directly after the data
	/// is in PlayerPrefs.
	/// </summary>
	override public void Save(){
		base.Save();
		InternalSave();
		NotifyFinishedSaving();
	}

	public void InternalSave(){
		PlayerPrefs.SetInt(CoinsKey,KMPlayer.instance.data._coinsCount);
		PlayerPrefs.SetInt(HighScoreKey,KMPlayer.instance.data._highScore);
		PlayerPrefs.SetInt(MostCoinsCollectedKey,KMPlayer.instance.data._mostCoinsCollected);
		PlayerPrefs.SetInt(MostToysCollectedKey,KMPlayer.instance.data._mostToysCollected);
		PlayerPrefs.SetInt(OverallGCCollectedKey,KMPlayer.instance.data._overallGCCollected);
		PlayerPrefs.SetInt(OverallRCCollectedKey,KMPlayer.instance.data._overallRCCollected);
		PlayerPrefs.SetInt(OverallBCCollectedKey,KMPlayer.instance.data._overallBCCollected);
		PlayerPrefs.SetInt(OverallKCCollectedKey,KMPlayer.instance.data._overallKCCollected);
		PlayerPrefs.SetInt(OverallSmallToysCollectedKey,KMPlayer.instance.data._overallSmallToysCollected);
		PlayerPrefs.SetInt(OverallMediumToysCollectedKey,KMPlayer.instance.data._overallMediumToysCollected);
		PlayerPrefs.SetInt(OverallHeavyToysCollectedKey,KMPlayer.instance.data._overallHeavyToysCollected);
        PlayerPrefs.SetInt(OverallSpecialToysCollectedKey,KMPlayer.instance.data._overallSpecialToysCollected);
		
		{
			// Counting pass: how many powerups from the manager's prefab list the player owns,
			// written before the entries so Load knows how many indices to read.
			int count = 0;
			foreach(KMPowerup pup in KMPowerupManager.instance._powerupPFs){
				if(KMPlayer.instance.HasPowerup(pup._id)){
					count+=1;
				}
			}
			PlayerPrefs.SetInt(PowerupsCountKey,count);
			
			count = 0;
			// Walks the list in the same order so indices run from 0 to count-1; e.g. with prefabs
			// A, B, C and only A and C owned, PowerupsCount is 2, PowerupID0 is A and PowerupID1
			// is C. Unowned powerups are not written at all.
			foreach(KMPowerup pup in KMPowerupManager.instance._powerupPFs){
				if(KMPlayer.instance.HasPowerup(pup._id)){
					PlayerPrefs.SetString(PowerupIDKey+count.ToString(),pup._id);
					// The level is stored as its integer enum value and cast back in Load.
					PlayerPrefs.SetInt(PowerupLevelKey+count.ToString(),(int)KMPlayer.instance.PowerupLevel(pup._id));
					count += 1;
				}
			}
			
			// Usage pairs become parallel entries: PowerupUsedN holds the id and PowerupUsedCountN
			// its count for the same N.
			PlayerPrefs.SetInt(PowerupUsagesKey,KMPlayer.instance.data._powerupUsages.Count);
			count=0;
			foreach(KeyValuePair<string,int> pair in KMPlayer.instance.data._powerupUsages){
				PlayerPrefs.SetString(PowerupUsedKey+count.ToString(),pair.Key);
				PlayerPrefs.SetInt(PowerupUsedCountKey+count.ToString(),pair.Value);
				count+=1;
			}
		}
		
		{
			PlayerPrefs.SetInt(CompletedAchievementsCountKey,KMPlayer.instance.data._completedAchievements.Count);
			int count = 0;
			foreach(string achievement in KMPlayer.instance.data._completedAchievements){
				PlayerPrefs.SetString(CompletedAchievementKey+count.ToString(),achievement);
				count+=1;
			}
		}
		
		{
			// Claimed and collected special toy ids are stored as two separate count-plus-indexed
			// lists.
			PlayerPrefs.SetInt(ImageChallengeClaimedToysKey,KMPlayer.instance.imageChallenge.data._claimedSpecialToys.Count);
			int count = 0;
			foreach(string id in KMPlayer.instance.imageChallenge.data._claimedSpecialToys){
				PlayerPrefs.SetString(ImageChallengeClaimedToyIDKey+count.ToString(),id);
				count+=1;
			}
			PlayerPrefs.SetInt(ImageChallengeCollectedToysKey,KMPlayer.instance.imageChallenge.data._collectedSpecialToys.Count);
			count = 0;
			foreach(string id in KMPlayer.instance.imageChallenge.data._collectedSpecialToys){
				PlayerPrefs.SetString(ImageChallengeCollectedToyIDKey+count.ToString(),id);
				count+=1;
			}
			// The claimed state is stored as 1 or 0 under the count key, with the special toy
			// prefab's name written only when claimed.
			if(KMPlayer.instance.imageChallenge.isClaimed){
				PlayerPrefs.SetInt(ImageChallengesClaimedCountKey,1);
				count = 0;
				PlayerPrefs.SetString(ImageChallengesClaimedIDKey+"1",KMPlayer.instance.imageChallenge.specialToyPF.name);
			}else{
				PlayerPrefs.SetInt(ImageChallengesClaimedCountKey,0);
			}
		}
		
		{
			PlayerPrefs.SetInt(AcceptedHintsCountKey,KMPlayer.instance.data._acceptedHints.Count);
			int count = 0;
			foreach(string hint in KMPlayer.instance.data._acceptedHints){
				// The index is appended by string concatenation, giving the same key form as
				// ToString above, e.g. AcceptedHint0.
				PlayerPrefs.SetString(AcceptedHintKey+count,hint);
				count+=1;
			}
		}
		{
			PlayerPrefs.SetInt(MissionsSetIndexKey,KMMissionsManager.instance.data._setIndex);
			// Exactly three current missions are stored, so currentMissions must hold at least
			// three entries or indexing throws.
			for(int i=0;i!=3;++i){
				KMMission mission = KMMissionsManager.instance.currentMissions[i];
				// The done flag is stored as 1 or 0; Load treats only 1 as done.
				PlayerPrefs.SetInt(MissionStateKey+i,mission.isDone?1:0);
				// A parameter is stored only for single-value missions. Load checks HasKey before
				// reading it, so a key left from an earlier save is deleted.
				if(mission.GetValuesCount()==1)
                {
					PlayerPrefs.SetInt(MissionParameterKey+i,mission.GetMissionValue(0));
				}
				else
				{
					PlayerPrefs.DeleteKey(MissionParameterKey+i);
				}
			}
		}
		
		{
			// Unlocks use the same count-plus-indexed layout as hints and achievements.
			PlayerPrefs.SetInt(UnlocksCountKey,KMPlayer.instance.data._unlocks.Count);
			int count = 0;
			foreach(string unlock in KMPlayer.instance.data._unlocks){
				PlayerPrefs.SetString(UnlockKey+count,unlock);
				count+=1;
			}
		}
		
		// Writes all modified preferences to disk now rather than waiting for application quit.
		PlayerPrefs.Save();
	}

	override public void Load(KMPlayer player){
		base.Load(player);
		
		// Values are read into fresh Data objects rather than the live ones, so the live data is
		// replaced only after every read below has completed.
		KMPlayer.Data pData = new KMPlayer.Data(false);
		ImageChallenge.Data iData = new ImageChallenge.Data(false);
		KMMissionsManager.Data mData = new KMMissionsManager.Data(false);
		
		try{
			// Missing keys read as the PlayerPrefs default of 0 for GetInt, so on a first run
			// every count is 0 and each loop below runs no times.
			pData._coinsCount = PlayerPrefs.GetInt(CoinsKey);
            pData._highScore = PlayerPrefs.GetInt(HighScoreKey);
            pData._mostCoinsCollected = PlayerPrefs.GetInt(MostCoinsCollectedKey);
            pData._mostToysCollected = PlayerPrefs.GetInt(MostToysCollectedKey);
            pData._overallGCCollected = PlayerPrefs.GetInt(OverallGCCollectedKey);
            pData._overallRCCollected = PlayerPrefs.GetInt(OverallRCCollectedKey);
            pData._overallBCCollected = PlayerPrefs.GetInt(OverallBCCollectedKey);
            pData._overallKCCollected = PlayerPrefs.GetInt(OverallKCCollectedKey);
            pData._overallSmallToysCollected = PlayerPrefs.GetInt(OverallSmallToysCollectedKey);
            pData._overallMediumToysCollected = PlayerPrefs.GetInt(OverallMediumToysCollectedKey);
            pData._overallHeavyToysCollected = PlayerPrefs.GetInt(OverallHeavyToysCollectedKey);
            pData._overallSpecialToysCollected = PlayerPrefs.GetInt(OverallSpecialToysCollectedKey);
			
            {
                int count = PlayerPrefs.GetInt(PowerupsCountKey);
                // The stored count bounds the loop, so indexed entries left over from an earlier,
                // larger save are ignored.
                for (int i = 0; i != count; ++i)
                {
                    string pupID = PlayerPrefs.GetString(PowerupIDKey + i.ToString());
                    KMPowerup.Level pupLevel = (KMPowerup.Level)PlayerPrefs.GetInt(PowerupLevelKey+i.ToString());
                    // Indexer assignment: if the same id appears twice, the level read last wins.
                    pData._powerupUpgrades[pupID] = pupLevel;
                }
                count = PlayerPrefs.GetInt(PowerupUsagesKey);
                for (int i = 0; i != count; ++i)
                {
                    string pupID = PlayerPrefs.GetString(PowerupUsedKey + i.ToString());
                    int pupCount = PlayerPrefs.GetInt(PowerupUsedCountKey + i.ToString());
                    pData._powerupUsages.Add(pupID, pupCount);
                }
            }
			
            {
                int count = PlayerPrefs.GetInt(CompletedAchievementsCountKey);
                for (int i = 0; i != count; ++i)
                {
                    string achievement = PlayerPrefs.GetString(CompletedAchievementKey + i.ToString());
                    pData._completedAchievements.Add(achievement);
                }
            }
			
            {
                int count = PlayerPrefs.GetInt(ImageChallengeClaimedToysKey);
                for (int i = 0; i != count; ++i)
                {
                    string id = PlayerPrefs.GetString(ImageChallengeClaimedToyIDKey + i.ToString());
                    iData._claimedSpecialToys.Add(id);
                }

                count = PlayerPrefs.GetInt(ImageChallengeCollectedToysKey);
                for (int i = 0; i != count; ++i)
                {
                    string id = PlayerPrefs.GetString(ImageChallengeCollectedToyIDKey + i.ToString());
                    iData._collectedSpecialToys.Add(id);
                }
				
                // Only the value 1 counts as claimed; any other stored value, including a missing
                // key read as 0, gives false.
                int stateBit = PlayerPrefs.GetInt(ImageChallengesClaimedCountKey);
                iData._isClaimed = (stateBit == 1);
            }
			
            {
                int count = PlayerPrefs.GetInt(AcceptedHintsCountKey);
                for (int i = 0; i != count; ++i)
                {
                    string hint = PlayerPrefs.GetString(AcceptedHintKey + i);
                    pData._acceptedHints.Add(hint);
                }
            }
            {
                mData._setIndex = PlayerPrefs.GetInt(MissionsSetIndexKey);
                for (int i = 0; i != 3; ++i)
                {
                    mData._missionStatuses[i] = (PlayerPrefs.GetInt(MissionStateKey + i) == 1);
                    // A slot without a stored parameter keeps whatever mData already holds for
                    // that index.
                    if (PlayerPrefs.HasKey(MissionParameterKey + i))
                    {
                        mData._missionProgresses[i] = PlayerPrefs.GetInt(MissionParameterKey + i);
                    }
                }
            }
			
            {
                int count = PlayerPrefs.GetInt(UnlocksCountKey);
                for (int i = 0; i != count; ++i)
                {
                    string unlock = PlayerPrefs.GetString(UnlockKey + i);
                    pData._unlocks.Add(unlock);
                }
            }
			
            // The loaded data is combined with what is already in memory through CreateUnion, and
            // the results replace the live Data objects only at this point.
            KMPlayer.Data newPlayerData = pData.CreateUnion(KMPlayer.instance.data);
            ImageChallenge.Data newIChallengeData = iData.CreateUnion(KMPlayer.instance.imageChallenge.data);
            KMMissionsManager.Data newMissionsData = mData.CreateUnion(KMMissionsManager.instance.data);
			
            KMPlayer.instance.data = newPlayerData;
            KMPlayer.instance.imageChallenge.data = newIChallengeData;
            KMMissionsManager.instance.data = newMissionsData;
		}catch{
		}
		
		// Reached whether or not reading failed; an exception anywhere above is swallowed by the
		// empty catch, leaving the live data as it was, and listeners are still told that data
		// changed and loading finished.
		KMPlayer.instance.NotifyAllDataChanged();
		NotifyFinishedLoading();
	}
}
