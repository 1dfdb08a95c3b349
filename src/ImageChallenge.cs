/*
 * Tracks a picture-collection challenge: toys caught by the hook are recorded as collected, later
 * moved to claimed, and the challenge counts as complete once every sprite in the special toy's
 * atlas is collected or claimed. All progress lives in one Data value whose two sets are
 * references, so copies of it share them. Events tell views when a toy is claimed, when the reward
 * is claimed and when the data was reset. The constructor subscribes to hook catches, so the hook
 * must exist before an instance is made.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ImageChallenge {

	public struct Data {	
		public HashSet<string> _collectedSpecialToys;
		public HashSet<string> _claimedSpecialToys;
		public bool _isClaimed;
		
		/// <summary>
		/// The argument is ignored; calling a constructor with a parameter is what creates the
		/// sets, whereas default(Data) leaves both null.
		/// </summary>
		public Data(bool fakeParam) {
			_collectedSpecialToys = new HashSet<string>();
			_claimedSpecialToys = new HashSet<string>();
			_isClaimed = false;
		}

		public void Reset() {
			_collectedSpecialToys.Clear();
			_claimedSpecialToys.Clear();
			_isClaimed = false;
		}

		/// <summary>
		/// Merges two records into new sets, and any toy claimed in either is dropped from
		/// collected: collected {a,b} with claimed {b} gives collected {a}, claimed {b}. The
		/// claimed flag is set if either record has it.
		/// </summary>
		public Data CreateUnion(Data otherData) {
			var forReturn = new Data(false);

			forReturn._collectedSpecialToys.UnionWith(_collectedSpecialToys);
			forReturn._collectedSpecialToys.UnionWith(otherData._collectedSpecialToys);
			
			forReturn._claimedSpecialToys.UnionWith(_claimedSpecialToys);         			
			forReturn._claimedSpecialToys.UnionWith(otherData._claimedSpecialToys);         			
			
			// The loop reads the claimed set and removes only from the collected set, so the
			// enumerated set is not changed.
			foreach(var toyName in forReturn._claimedSpecialToys) {
				if(forReturn._collectedSpecialToys.Contains(toyName)) {
					forReturn._collectedSpecialToys.Remove(toyName);
				}
			}
			
			forReturn._isClaimed = _isClaimed || otherData._isClaimed;

			return forReturn;
		}
	}

	private KMSpecialToy _specialToyPF;
	private Data _data = new Data(true);
	
	public delegate void ImageChallenge_Completed(KMSpecialToy specialToyPF);
	public event ImageChallenge_Completed event_ImageChallenge_Completed;

	public delegate void ImageChallenge_ToyClaimed(string toyName);
	public event ImageChallenge_ToyClaimed event_ImageChallenge_ToyClaimed;
	
	public delegate void ImageChallenge_AllDataChanged();
	public event ImageChallenge_AllDataChanged event_ImageChallenge_AllDataChanged;

	public ImageChallenge() {
		// Subscription happens only here, so with no hook no catches are ever recorded.
		if(KMImportantObjects.instance.hook != null) {
			KMImportantObjects.instance.hook._itemCollector.event_KMHook_ToyCaught += handler_KMHook_ToyCaught;
		} else {
			Debug.LogWarning("Hook not set");
		}
	}

	public HashSet<string> collectedSpecialToys { get { return _data._collectedSpecialToys; } }
	public HashSet<string> claimedSpecialToys { get { return _data._claimedSpecialToys; } }

	/// <summary>
	/// The getter returns a copy that shares the same sets. The setter replaces the whole record
	/// without raising AllDataChanged.
	/// </summary>
	public Data data {
		get { return _data; }
		set { _data = value; }
	}

	public void ResetChallenge(KMSpecialToy specialToyPF) {
		_data.Reset();
		_specialToyPF = specialToyPF;
		if(event_ImageChallenge_AllDataChanged != null)
			event_ImageChallenge_AllDataChanged();
	}

	public KMSpecialToy specialToyPF { get { return _specialToyPF; } }
		
	/// <summary>
	/// Completion ignores isClaimed and depends only on no atlas sprite remaining outside the two
	/// sets.
	/// </summary>
	public bool IsCompleted() {
		return availableToys().size == 0;
	}

	public bool isClaimed {
		set { _data._isClaimed = value; }
		get { return _data._isClaimed; }
	}

	/// <summary>
	/// Removes claimed and collected names from the atlas's sprite names, so sprite names must
	/// match specialToyID values. Example: atlas {a,b,c}, claimed {a}, collected {b} leaves {c}.
	/// </summary>
	public BetterList<string> availableToys() {
		if(_specialToyPF == null) {
			Debug.LogWarning("pf not set");
		}

		var exceptList = new HashSet<string>();
		exceptList.UnionWith(_data._claimedSpecialToys);
		exceptList.UnionWith(_data._collectedSpecialToys);

		var availableList = _specialToyPF.sprite.atlas.GetListOfSprites();

		foreach(string spriteName in exceptList) {
			availableList.Remove(spriteName);
		}

		return availableList;
	}

	private void handler_KMHook_ToyCaught(KMToy toy) {
		var specialToy = toy.GetComponent<KMSpecialToy>();
		
		if(specialToy != null) {
			_data._collectedSpecialToys.Add(specialToy.specialToyID);
		}
	}

	public void ClaimCollectedToys() {
		// Names are copied first because the loop removes them from the set it would otherwise be
		// enumerating.
		var tmpNames = new HashSet<string>();
		tmpNames.UnionWith(_data._collectedSpecialToys);

		foreach(string name in tmpNames) {
			_data._collectedSpecialToys.Remove(name);
			_data._claimedSpecialToys.Add(name);

			if(event_ImageChallenge_ToyClaimed != null)
				event_ImageChallenge_ToyClaimed(name);
		}
		
		// Saves only when at least one toy moved, so empty calls write nothing.
		if(tmpNames.Count > 0) {
			GameController.instance.playerSerializer.Save();
		}
	}

	/// <summary>
	/// Completion is not checked here and is left to the caller, as KMToychestPanel.ClaimReward
	/// does.
	/// </summary>
	public void ClaimReward() {	
		_data._isClaimed = true;
		
		if(event_ImageChallenge_Completed != null)
			event_ImageChallenge_Completed(_specialToyPF);
	}
}
