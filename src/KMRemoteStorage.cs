/*
 * Syncs a player profile with a remote server as JSON, keyed by the player's email, which must be
 * set first. LoadPlayerProfileCoroutine posts the email and an MD5 hash of the email plus a key.
 * It keeps the returned session id, reads each reply section into fresh data objects, merges them
 * with the live player, image-challenge and missions data, then raises the loading event.
 * SavePlayerProfileCoroutine posts that session id with a JSON object built by hand from the same
 * live singletons. The class is not a MonoBehaviour, so a component must drive both iterators as
 * coroutines.
 */
using UnityEngine;
using System.Collections;

class KMRemoteStorage
{
	public delegate void KMRemoteStorage_FinishedLoading();
	/// <summary>
	/// Raised after NotifyAllDataChanged, once a reply has decoded and merged without throwing; a
	/// reply lacking a session id still gets this far.
	/// </summary>
	public event KMRemoteStorage_FinishedLoading event_KMRemoteStorage_FinishedLoading;
	
	public delegate void KMRemoteStorage_FinishedSaving();
	/// <summary>
	/// Raised after every save attempt, including one where building the request threw and nothing
	/// was sent.
	/// </summary>
	public event KMRemoteStorage_FinishedSaving event_KMRemoteStorage_FinishedSaving;

	/// <summary>
	/// Base address; the login and updateuserdata paths are appended to it.
	/// </summary>
	private string ServerAddress = "https://apps.galtazo.com:2002";
	/// <summary>
	/// Appended to the email with no separator to form the text that is hashed for login.
	/// </summary>
	private static readonly string ApplicationPrivateKey = "APPLICATION_PRIVATE_KEY";
	/// <summary>
	/// These key names are used both to parse the login reply and to build the save body, so
	/// renaming one changes both directions.
	/// </summary>
	private static readonly string EmailKey = "email";
	private static readonly string SessionIDKey = "session_id";
	private static readonly string UserDataKey = "user";
	private static readonly string StatisticsKey = "Statistics";
	private static readonly string CoinsKey = "Coins";
	private static readonly string HighScoreKey = "HighScore";
	private static readonly string MostCoinsCollectedKey = "MostCoinsCollected";
	private static readonly string MostToysCollectedKey = "MostToysCollected";
	private static readonly string OverallGCCollectedKey = "OverallGCCollected";
	private static readonly string OverallRCCollectedKey = "OverallRCCollected";
	private static readonly string OverallBCCollectedKey = "OverallBCCollected";
	private static readonly string OverallKCCollectedKey = "OverallKCCollected";
	private static readonly string OverallSmallToysCollectedKey = "OverallSmallToysCollected";
	private static readonly string OverallMediumToysCollectedKey = "OverallMediumToysCollected";
	private static readonly string OverallHeavyToysCollectedKey = "OverallHeavyToysCollected";
	private static readonly string OverallSpecialToysCollectedKey = "OverallSpecialToysCollected";
	private static readonly string UnlockedPowerupsKey = "UnlockedPowerups";
	private static readonly string PowerupUsagesKey = "PowerupUsages";
	private static readonly string CompletedAchievementsKey = "CompletedAchievements";
	private static readonly string ImageChallengeCollectedSpecialToysIDsKey = "ImageChallengeCollectedSpecialToysIDs";
	private static readonly string ImageChallengeClaimedSpecialToysIDsKey = "ImageChallengeClaimedSpecialToysIDs";
	private static readonly string ClaimedImageChallengesKey = "ClaimedImageChallenges";
	private static readonly string AcceptedHintsKey = "AcceptedHints";
	private static readonly string MissionsKey = "Missions";
	private static readonly string MissionSetIndexKey = "MissionSetIndex";
	/// <summary>
	/// Takes a suffix 1 to 3 for the three mission slots, so Mission2 holds index 1.
	/// </summary>
	private static readonly string MissionKey = "Mission";
	private static readonly string MissionStateKey = "MissionState";
	private static readonly string MissionParameterKey = "MissionParameter";
	private static readonly string UnlocksKey = "Unlocks";

	private string _email;
	/// <summary>
	/// Session id from the last login reply that carried one; save posts it, and it stays null
	/// until such a reply arrives.
	/// </summary>
	private string _sessionID;

	public KMRemoteStorage()
	{
	}

	/// <summary>
	/// Write-only; set it before either coroutine runs, since login hashes it and both requests
	/// post it.
	/// </summary>
	public string email
	{
		set { _email = value; }
	}


	public IEnumerator LoadPlayerProfileCoroutine()
	{
		string hashed = md5.Md5Sum(_email + ApplicationPrivateKey);

		string url = ServerAddress + "/login";

        WWWForm form = new WWWForm();

        form.AddField(EmailKey, _email);
        form.AddField("hash", hashed);

        WWW www = new WWW(url, form);

        // Polls once per frame end until the request finishes; no time limit is applied here.
        while (!www.isDone)
		{
			yield return new WaitForEndOfFrame();
		}

		// Each reply section fills one of these fresh objects, and any section the reply lacks
		// leaves its object as constructed.
		KMPlayer.Data playerData = new KMPlayer.Data(false);
		ImageChallenge.Data imageChallengeData = new ImageChallenge.Data(false);
		KMMissionsManager.Data missionsData = new KMMissionsManager.Data(false);
		
		try
		{
			// If the root is not a JSON object, the as-cast gives null, so no section is read, but
			// the merge below still runs.
			object jsonDocument = KMMiniJSON.jsonDecode(www.text);
			Hashtable jsonRootObject = jsonDocument as Hashtable;

			// Without a session id, no section is read, yet the constructed objects are still
			// merged below and the loading event still fires.
			if (jsonRootObject != null && jsonRootObject.Contains(SessionIDKey))
			{
				_sessionID = jsonRootObject[SessionIDKey] as string;
				
				// Each section is cast directly, so a section of another JSON type throws and the
				// load ends in the catch.
				if (jsonRootObject.Contains(StatisticsKey))
				{
					ReadStatistics(((Hashtable)(jsonRootObject[StatisticsKey])), ref playerData);
				}
				
				if (jsonRootObject.Contains(UnlockedPowerupsKey))
				{
					ReadUnlockedPowerups(((Hashtable)(jsonRootObject[UnlockedPowerupsKey])), ref playerData);
				}
				
				if (jsonRootObject.Contains(CompletedAchievementsKey))
				{
					ReadCompletedAchievements(((ArrayList)(jsonRootObject[CompletedAchievementsKey])), ref playerData);
				}
				
				if (jsonRootObject.Contains(ImageChallengeCollectedSpecialToysIDsKey))
				{
					ReadCollectedSpecialToys(((ArrayList)(jsonRootObject[ImageChallengeCollectedSpecialToysIDsKey])), ref imageChallengeData);
				}
				
				if (jsonRootObject.Contains(ImageChallengeClaimedSpecialToysIDsKey))
				{
					ReadClaimedSpecialToys(((ArrayList)(jsonRootObject[ImageChallengeClaimedSpecialToysIDsKey])), ref imageChallengeData);
				}
				
				if (jsonRootObject.Contains(ClaimedImageChallengesKey))
				{
					ReadClaimedImageChallenges(((ArrayList)(jsonRootObject[ClaimedImageChallengesKey])), ref imageChallengeData);
				}
				
				if (jsonRootObject.Contains(AcceptedHintsKey))
				{
					ReadAcceptedHints(((ArrayList)(jsonRootObject[AcceptedHintsKey])), ref playerData);
				}
				
				if (jsonRootObject.Contains(MissionsKey))
				{
					ReadMissions(((Hashtable)(jsonRootObject[MissionsKey])), ref missionsData);
				}

				if (jsonRootObject.Contains(UnlocksKey))
				{
					ReadUnlocks(((ArrayList)(jsonRootObject[UnlocksKey])), ref playerData);
				}
			}

			// CreateUnion is called on the reply's data with the live data as its argument, and
			// each result replaces the live data on its singleton.
			KMPlayer.Data unifiedPlayerData = playerData.CreateUnion(KMPlayer.instance.data);
			ImageChallenge.Data unifiedImageChallengeData = imageChallengeData.CreateUnion(KMPlayer.instance.imageChallenge.data);
			KMMissionsManager.Data unifiedMissionsData = missionsData.CreateUnion(KMMissionsManager.instance.data);
			
			KMPlayer.instance.data = unifiedPlayerData;
			KMPlayer.instance.imageChallenge.data = unifiedImageChallengeData;
			KMMissionsManager.instance.data = unifiedMissionsData;
		}
		catch (System.Exception exception)
		{
			// A reply of another shape is not merged, so loading does not report it as finished.
			Debug.LogError(exception);
			yield break;
		}
		finally
		{
			// Disposes the request both on success and on the yield break in the catch.
			www.Dispose();
		}
		
		// Listeners are notified only after all three replacements are stored.
		KMPlayer.instance.NotifyAllDataChanged();
		
		if (event_KMRemoteStorage_FinishedLoading != null)
		{
			event_KMRemoteStorage_FinishedLoading();
		}
	}
	
	private void ReadStatistics(Hashtable statistics, ref KMPlayer.Data data)
	{
		if (statistics.Contains(CoinsKey))
		{
			// Each value is turned into text and parsed as an int, so 120 loads, while 12.5 or a
			// JSON null throws and ends the load.
			data._coinsCount = int.Parse(statistics[CoinsKey].ToString());
		}
		
		if (statistics.Contains(HighScoreKey))
		{
			data._highScore = int.Parse(statistics[HighScoreKey].ToString());
		}
		
		if (statistics.Contains(MostCoinsCollectedKey))
		{
			data._mostCoinsCollected = int.Parse(statistics[MostCoinsCollectedKey].ToString());
		}
		
		if (statistics.Contains(MostToysCollectedKey))
		{
			data._mostToysCollected = int.Parse(statistics[MostToysCollectedKey].ToString());
		}
		
		if (statistics.Contains(OverallGCCollectedKey))
		{
			data._overallGCCollected = int.Parse(statistics[OverallGCCollectedKey].ToString());
		}
		
		if (statistics.Contains(OverallRCCollectedKey))
		{
			data._overallRCCollected = int.Parse(statistics[OverallRCCollectedKey].ToString());
		}
		
		if (statistics.Contains(OverallBCCollectedKey))
		{
			data._overallBCCollected = int.Parse(statistics[OverallBCCollectedKey].ToString());
		}
		
		if (statistics.Contains(OverallKCCollectedKey))
		{
			data._overallKCCollected = int.Parse(statistics[OverallKCCollectedKey].ToString());
		}
		
		if (statistics.Contains(OverallSmallToysCollectedKey))
		{
			data._overallSmallToysCollected = int.Parse(statistics[OverallSmallToysCollectedKey].ToString());
		}
		
		if (statistics.Contains(OverallMediumToysCollectedKey))
		{
			data._overallMediumToysCollected = int.Parse(statistics[OverallMediumToysCollectedKey].ToString());
		}
		
		if (statistics.Contains(OverallHeavyToysCollectedKey))
		{
			data._overallHeavyToysCollected = int.Parse(statistics[OverallHeavyToysCollectedKey].ToString());
		}
		
		if (statistics.Contains(OverallSpecialToysCollectedKey))
		{
			data._overallSpecialToysCollected = int.Parse(statistics[OverallSpecialToysCollectedKey].ToString());
		}
		
		if (statistics.Contains(PowerupUsagesKey))
		{
			// Usages are nested inside the Statistics object, the same place StatisticsString
			// writes them.
			ReadPowerupUsages(((Hashtable)(statistics[PowerupUsagesKey])), ref data);
		}
	}
	
	private void ReadPowerupUsages(Hashtable powerupUsages, ref KMPlayer.Data data)
	{
		foreach (object key in powerupUsages.Keys)
		{
			string powerupName = key as string;
			// Each powerup name maps to its parsed count; the key is taken as a string through an
			// as-cast.
			int powerupUsage = int.Parse(powerupUsages[key].ToString());
			
			data._powerupUsages[powerupName] = powerupUsage;
		}
	}
	
	private void ReadUnlockedPowerups(Hashtable powerups, ref KMPlayer.Data data)
	{
		foreach (object key in powerups.Keys)
		{
			string powerupName = key as string;
			// The number is cast to KMPowerup.Level without a range check, so 2 becomes the level
			// whose value is 2; UnlockedPowerupsString writes the same integer back.
			int powerupLevel = int.Parse(powerups[powerupName].ToString());
			
			data._powerupUpgrades[powerupName] = (KMPowerup.Level)powerupLevel;
		}
	}
	
	private void ReadCompletedAchievements(ArrayList achievements, ref KMPlayer.Data data)
	{
		foreach (object a in achievements)
		{
			// The as-cast gives null for a non-string entry, and that null is added unchanged.
			string achievement = a as string;
			
			data._completedAchievements.Add(achievement);
		}
	}
	
	private void ReadCollectedSpecialToys(ArrayList collectedSpecialToys, ref ImageChallenge.Data data)
	{
		foreach (object o in collectedSpecialToys)
		{
			string collectedSpecialToy = o as string;
			
			data._collectedSpecialToys.Add(collectedSpecialToy);
		}
	}
	
	private void ReadClaimedSpecialToys(ArrayList claimedSpecialToys, ref ImageChallenge.Data data)
	{
		foreach (object o in claimedSpecialToys)
		{
			string claimedSpecialToy = o as string;
			
			data._claimedSpecialToys.Add(claimedSpecialToy);
		}
	}
	
	private void ReadClaimedImageChallenges(ArrayList claimedChallenges, ref ImageChallenge.Data data)
	{
		// Only the list's length matters: any non-empty list marks the challenge claimed, and an
		// empty one leaves the flag as constructed.
		if (claimedChallenges.Count > 0)
		{
			data._isClaimed = true;
		}
	}
	
	private void ReadUnlocks(ArrayList unlocks, ref KMPlayer.Data data)
	{
		foreach(object unlock in unlocks)
		{
			string unlockedPowerup = unlock as string;
			data._unlocks.Add(unlockedPowerup);
		}
	}
	
	private void ReadAcceptedHints(ArrayList acceptedHints, ref KMPlayer.Data data)
	{
		foreach (object o in acceptedHints)
		{
			string hint = o as string;
			
			data._acceptedHints.Add(hint);
		}
	}
	
	private void ReadMissions(Hashtable missions, ref KMMissionsManager.Data data)
	{
		// These lookups are not guarded by Contains; a missing set index or slot gives null from
		// the Hashtable, and the parse or the next lookup throws, ending the load in the catch.
		data._setIndex = int.Parse(missions[MissionSetIndexKey].ToString());
		
		// Slots Mission1 to Mission3 fill indices 0 to 2, the same mapping MissionsString writes.
		ReadMission((Hashtable)(missions[MissionKey + "1"]), ref data, 0);
		ReadMission((Hashtable)(missions[MissionKey + "2"]), ref data, 1);
		ReadMission((Hashtable)(missions[MissionKey + "3"]), ref data, 2);
	}
	
	private void ReadMission(Hashtable mission, ref KMMissionsManager.Data data, int missionIndex)
	{
		// A state of 1 reads as done, and any other integer reads as not done.
		data._missionStatuses[missionIndex] = int.Parse(mission[MissionStateKey].ToString()) == 1;

		int missionProgress = 0;

		if (mission.Contains(MissionParameterKey))
		{
			// TryParse leaves progress at 0 for text that is not an integer, so abc stores 0
			// instead of throwing; without the key, the stored progress keeps its constructed
			// value.
			int.TryParse(mission[MissionParameterKey].ToString(), out missionProgress);

			data._missionProgresses[missionIndex] = missionProgress;
		}
	}
	
	public IEnumerator SavePlayerProfileCoroutine()
	{
		// Stays null if building the form or the request throws, and that skips the wait below.
		WWW www = null;
		
		try
		{
            WWWForm form = new WWWForm();

            form.AddField(EmailKey, _email);
            form.AddField("sessionid", _sessionID);
            form.AddField(UserDataKey, UserDataString());

            www = new WWW(ServerAddress + "/updateuserdata", form);
        }
		catch
		{
		}

        // When www is null, no request was made, and the finished-saving event below fires anyway.
        if (www != null)
        {
            // The reply is never read; completion alone ends the save.
            while (!www.isDone)
            {
                yield return new WaitForEndOfFrame();
            }
            www.Dispose();
        }

        if (event_KMRemoteStorage_FinishedSaving != null)
		{
			event_KMRemoteStorage_FinishedSaving();
		}
		
	}
	
	/// <summary>
	/// Builds the whole save body as one JSON object; each section helper reads the live singletons
	/// at call time, so the body reflects state when the save coroutine first runs.
	/// </summary>
	private string UserDataString()
	{
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		
		// Sections are joined with commas inside one pair of braces; each helper returns its own
		// quoted key with its value, so this order only sets the field order.
		stringBuilder.Append("{");
		stringBuilder.Append(StatisticsString());
		stringBuilder.Append(",");
		stringBuilder.Append(UnlockedPowerupsString());
        stringBuilder.Append(',');
        stringBuilder.Append(CompletedAchievementsString());
        stringBuilder.Append(',');
        stringBuilder.Append(CollectedSpecialToysString());
        stringBuilder.Append(',');
        stringBuilder.Append(ClaimedSpecialToysString());
        stringBuilder.Append(',');
        stringBuilder.Append(ClaimedImageChallengesString());
        stringBuilder.Append(',');
        stringBuilder.Append(AcceptedHintsString());
        stringBuilder.Append(',');
		stringBuilder.Append(MissionsString());
		stringBuilder.Append(',');
		stringBuilder.Append(UnlocksString());
		stringBuilder.Append("}");
        
        return stringBuilder.ToString();
	}
	
	private string StatisticsString()
	{
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		
		stringBuilder.Append('"');
		stringBuilder.AppendFormat("{0}", StatisticsKey);
		stringBuilder.Append('"');
		stringBuilder.Append(":{");
		
		AddField(stringBuilder, CoinsKey, KMPlayer.instance.coinsCount);
		stringBuilder.Append(',');
		AddField(stringBuilder, HighScoreKey, KMPlayer.instance.highScore);
		stringBuilder.Append(',');
		AddField(stringBuilder, MostCoinsCollectedKey, KMPlayer.instance.mostCoinsCollected);
		stringBuilder.Append(',');
		AddField(stringBuilder, MostToysCollectedKey, KMPlayer.instance.mostToysCollected);
		stringBuilder.Append(',');
		AddField(stringBuilder, OverallGCCollectedKey, KMPlayer.instance.overallGCCollected);
		stringBuilder.Append(',');
		AddField(stringBuilder, OverallRCCollectedKey, KMPlayer.instance.overallRCCollected);
		stringBuilder.Append(',');
		AddField(stringBuilder, OverallBCCollectedKey, KMPlayer.instance.overallBCCollected);
		stringBuilder.Append(',');
		AddField(stringBuilder, OverallKCCollectedKey, KMPlayer.instance.overallKCCollected);
		stringBuilder.Append(',');
		AddField(stringBuilder, OverallSmallToysCollectedKey, KMPlayer.instance.overallSmallToysCollected);
		stringBuilder.Append(',');
		AddField(stringBuilder, OverallMediumToysCollectedKey, KMPlayer.instance.overallMediumToysCollected);
		stringBuilder.Append(',');
		AddField(stringBuilder, OverallHeavyToysCollectedKey, KMPlayer.instance.overallHeavyToysCollected);
		stringBuilder.Append(',');
		AddField(stringBuilder, OverallSpecialToysCollectedKey, KMPlayer.instance.overallSpecialToysCollected);
		stringBuilder.Append(',');
		// PowerupUsages closes the Statistics object, so the comma before it is always needed;
		// with no usages, it writes "PowerupUsages":{}.
		stringBuilder.AppendFormat("{0}", PowerupUsagesString());
		
		stringBuilder.Append('}');
		
		return stringBuilder.ToString();
	}
	
	private string PowerupUsagesString()
	{
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		
		stringBuilder.Append('"');
		stringBuilder.AppendFormat("{0}", PowerupUsagesKey);
		stringBuilder.Append('"');
		stringBuilder.Append(":");
		stringBuilder.Append('{');
		
		// A comma goes before every pair but the first, so two usages a=1 and b=2 give
		// "a":1,"b":2.
		bool isFirstPair = true;
		
		foreach (System.Collections.Generic.KeyValuePair<string, int> pair in KMPlayer.instance.powerupUsages)
		{
			if (isFirstPair == false)
			{
				stringBuilder.Append(',');
			}
			
			AddField(stringBuilder, pair.Key, pair.Value);
			
			isFirstPair = false;
		}
		
		stringBuilder.Append('}');
		
		return stringBuilder.ToString();
	}
	
	private string UnlockedPowerupsString()
	{
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		
		stringBuilder.Append('"');
		stringBuilder.AppendFormat("{0}", UnlockedPowerupsKey);
		stringBuilder.Append('"');
		stringBuilder.Append(":{");
		
		bool isFirstPair = true;
		
		foreach (System.Collections.Generic.KeyValuePair<string, KMPowerup.Level> pair in KMPlayer.instance.powerupUpgrades)
		{
			if (isFirstPair == false)
			{
				stringBuilder.Append(',');
			}
			
			// Levels are written as their integer values, which ReadUnlockedPowerups casts back to
			// the enum.
			AddField(stringBuilder, pair.Key, (int)pair.Value);
			
			isFirstPair = false;
		}
		
		stringBuilder.Append('}');
		
		return stringBuilder.ToString();
	}
	
	private string CompletedAchievementsString()
	{
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		
		stringBuilder.Append('"');
		stringBuilder.AppendFormat("{0}", CompletedAchievementsKey);
		stringBuilder.Append('"');
		stringBuilder.Append(":[");
		
		bool isFirstAchievement = true;
		
		foreach (string achievementID in KMPlayer.instance.completedAchievements)
		{
			if (isFirstAchievement == false)
			{
				stringBuilder.Append(',');
			}
			
			// Each achievement ID is written as a quoted string, matching the string entries
			// ReadCompletedAchievements expects.
			stringBuilder.Append('"');
			stringBuilder.Append(achievementID);
			stringBuilder.Append('"');
			
			isFirstAchievement = false;
		}
		
		stringBuilder.Append(']');
		
		return stringBuilder.ToString();
	}
	
	private string CollectedSpecialToysString()
	{
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		
		stringBuilder.Append('"');
		stringBuilder.AppendFormat("{0}", ImageChallengeCollectedSpecialToysIDsKey);
		stringBuilder.Append('"');
		stringBuilder.Append(":[");
		
		bool isFirstSpecialToy = true;
		
		// Collected and claimed toy IDs come from the live image challenge and are read back by
		// ReadCollectedSpecialToys and ReadClaimedSpecialToys.
		foreach (string specialToyID in KMPlayer.instance.imageChallenge.collectedSpecialToys)
		{
			if (isFirstSpecialToy == false)
			{
				stringBuilder.Append(',');
			}
			
			stringBuilder.Append('"');
			stringBuilder.Append(specialToyID);
			stringBuilder.Append('"');

			isFirstSpecialToy = false;
		}
		
		stringBuilder.Append(']');
		
		return stringBuilder.ToString();
	}
	
	private string ClaimedSpecialToysString()
	{
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		
		stringBuilder.Append('"');
		stringBuilder.AppendFormat("{0}", ImageChallengeClaimedSpecialToysIDsKey);
		stringBuilder.Append('"');
		stringBuilder.Append(":[");
		
		bool isFirstSpecialToy = true;
		
		foreach (string specialToyID in KMPlayer.instance.imageChallenge.claimedSpecialToys)
		{
			if (isFirstSpecialToy == false)
			{
				stringBuilder.Append(',');
			}
			
			stringBuilder.Append('"');
			stringBuilder.Append(specialToyID);
			stringBuilder.Append('"');
			
			isFirstSpecialToy = false;
		}
		
		stringBuilder.Append(']');
		
		return stringBuilder.ToString();
	}
	
	private string ClaimedImageChallengesString()
	{
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		
		stringBuilder.Append('"');
		stringBuilder.AppendFormat("{0}", ClaimedImageChallengesKey);
		stringBuilder.Append('"');
		stringBuilder.Append(":[");

		// At most one element is written, and only when claimed; it is the bool from the null
		// test, which appends as True or False inside quotes, as in ["True"]. The reader only
		// checks that the list is non-empty.
		if (KMPlayer.instance.imageChallenge.isClaimed)
		{
			stringBuilder.Append('"');
			stringBuilder.Append(KMPlayer.instance.imageChallenge.specialToyPF != null ? true : false);
			stringBuilder.Append('"');
		}
		
		stringBuilder.Append(']');
		
		return stringBuilder.ToString();
	}
	
	private string AcceptedHintsString()
	{
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();

		stringBuilder.Append('"');
		stringBuilder.AppendFormat("{0}", AcceptedHintsKey);
		stringBuilder.Append('"');
		stringBuilder.Append(":[");
		
		bool hasHint = false;
		
		// hasHint plays the same comma role that isFirstPair plays in the other list writers.
		foreach (string hint in KMPlayer.instance.acceptedHints)
		{
			if (hasHint)
			{
				stringBuilder.Append(',');
			}
			
			stringBuilder.Append('"');
			stringBuilder.Append(hint);
			stringBuilder.Append('"');
			
			hasHint = true;
		}
		
		stringBuilder.Append(']');
		
		return stringBuilder.ToString();
	}
	
	private string MissionsString()
	{
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		
		stringBuilder.Append('"');
		stringBuilder.AppendFormat("{0}", MissionsKey);
		stringBuilder.Append('"');
		stringBuilder.Append(":{");
		
		// The set index comes first, so every slot below starts with a comma.
		AddField(stringBuilder, MissionSetIndexKey, KMMissionsManager.instance.currentMissionsSetIndex);

		// Always writes three slots, Mission1 to Mission3 for indices 0 to 2, so currentMissions
		// must hold at least three missions.
		for (int missionIndex = 0; missionIndex != 3; missionIndex++)
		{
			stringBuilder.Append(',');
			stringBuilder.Append('"');
			stringBuilder.Append(MissionKey + (missionIndex + 1));
			stringBuilder.Append('"');
			stringBuilder.Append(':');
			stringBuilder.Append('{');
			stringBuilder.Append(MissionString(missionIndex));
			stringBuilder.Append('}');
		}

		stringBuilder.Append('}');
		
		return stringBuilder.ToString();
	}
	
	private string UnlocksString()
	{
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		
		stringBuilder.Append('"');
		stringBuilder.AppendFormat("{0}", UnlocksKey);
		stringBuilder.Append('"');
		stringBuilder.Append(":[");
		
		bool isFirstPair = true;
		
		foreach (string unlock in KMPlayer.instance.unlocks)
		{
			if (isFirstPair == false)
			{
				stringBuilder.Append(',');
			}
			
			stringBuilder.Append('"');
			stringBuilder.Append(unlock);
			stringBuilder.Append('"');
			
			isFirstPair = false;
		}
		
		stringBuilder.Append(']');
		
		return stringBuilder.ToString();
	}
	
	private string MissionString(int missionIndex)
	{
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		KMMission mission = KMMissionsManager.instance.currentMissions[missionIndex];
		
		// Done is stored as 1 and not done as 0, the encoding ReadMission compares against 1.
		AddField(stringBuilder, MissionStateKey, mission.isDone ? 1 : 0);
		
		// Only the first mission value is saved, and only when the mission has any values; a
		// mission with values 7 and 3 writes MissionParameter as 7.
		if (KMMissionsManager.instance.currentMissions[missionIndex].GetValuesCount() > 0)
		{
			stringBuilder.Append(',');
			AddField(stringBuilder, MissionParameterKey, mission.GetMissionValue(0));
		}
		
		return stringBuilder.ToString();
	}
	
	/// <summary>
	/// Writes "key":value with the value formatted bare, without quotes, so callers pass numbers;
	/// Coins at 120 gives "Coins":120.
	/// </summary>
	private void AddField(System.Text.StringBuilder stringBuilder, string key, object value)
	{
		stringBuilder.Append('"');
		stringBuilder.AppendFormat("{0}", key);
		stringBuilder.Append('"');
		stringBuilder.Append(":");
		stringBuilder.AppendFormat("{0}", value);
	}
}
