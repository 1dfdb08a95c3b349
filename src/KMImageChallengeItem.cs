/*
 * Draws one challenge tile by moving its sprite just above the dark texture when its name is in
 * the claimed set, and just below it otherwise. It listens for single claims and for full data
 * changes, and re-checks on every enable.
 */
using UnityEngine;


public class KMImageChallengeItem : MonoBehaviour {
	private UISprite _cachedSprite;

	public UITexture _darkTexture;
	
	void Awake () {
		_cachedSprite = GetComponent<UISprite>();

		KMPlayer.instance.imageChallenge.event_ImageChallenge_ToyClaimed += handler_ImageChallenge_ToyClaimed;
		KMPlayer.instance.event_KMPlayer_AllDataChanged += handler_KMPlayer_AllDataChanged;
	}
	
	/// <summary>
	/// The depth is recomputed on every enable from the current claimed set.
	/// </summary>
	void OnEnable() {		
		if(KMPlayer.instance.imageChallenge.claimedSpecialToys.Contains(_cachedSprite.spriteName)) {
			_cachedSprite.depth = _darkTexture.depth + 1;
		}
		else {
			_cachedSprite.depth = _darkTexture.depth - 1;
		}
	}
	
	void OnDestroy () {
		if (KMPlayer.existingInstance != null) {
			KMPlayer.instance.imageChallenge.event_ImageChallenge_ToyClaimed -= handler_ImageChallenge_ToyClaimed;
			KMPlayer.instance.event_KMPlayer_AllDataChanged -= handler_KMPlayer_AllDataChanged;
		}
	}

	/// <summary>
	/// A single claim can only raise the tile; lowering happens only on enable or when all data
	/// changes, for example after a reset.
	/// </summary>
	private void handler_ImageChallenge_ToyClaimed(string toyName) {
		if(_cachedSprite.spriteName == toyName) {
			_cachedSprite.depth = _darkTexture.depth + 1;
		}
	}

	private void handler_KMPlayer_AllDataChanged() {
		if(KMPlayer.instance.imageChallenge.claimedSpecialToys.Contains(_cachedSprite.spriteName)) {
			_cachedSprite.depth = _darkTexture.depth + 1;
		} else {
			_cachedSprite.depth = _darkTexture.depth - 1;
		}
	}
}
