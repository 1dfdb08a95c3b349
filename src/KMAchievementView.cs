/*
 * Shows one achievement as a list row: every name label gets the achievement's name, and
 * UpdateState picks the completed or pending look from the player's record. It also renames the
 * GameObject with a "0 " prefix when completed and "1 " otherwise. SetAchievement must run before
 * id or UpdateState are used.
 */
using UnityEngine;

public class KMAchievementView : MonoBehaviour {
	public UILabel[] _nameLabels;
	public UISprite _collectRewardSprite;
	public UISprite _activeSprite;
	public UISprite _inactiveSprite;
	public UILabel _descriptionLabel;
	public UILabel _priceLabel;
	
	private KMAchievement _achievement;
	
	public string id { get { return _achievement._id; } }				
	
	public void SetAchievement(KMAchievement achievement) {
		_achievement = achievement;

		foreach(var nameLabel in _nameLabels) {
			nameLabel.text = achievement._achievementName;
		}

		UpdateState();
	}
	
	/// <summary>
	/// The row is not refreshed here; that is left to UpdateState callers, such as the panel's
	/// AchievementCompleted handler.
	/// </summary>
	public void CollectReward() {		
		KMPlayer.instance.CompleteAchievement(_achievement._id);
		KMSocialManager.instance.ShareAchievement(_achievement);
	}
	
	public void UpdateState() {
		var isCompleted = KMPlayer.instance.IsAchievementCompleted(_achievement._id);
				
		// There are three looks: a completed row shows the active sprite; a pending row whose
		// requirements are met adds the collect-reward sprite; otherwise only the inactive sprite
		// shows. The price label is written only for pending rows.
		if(isCompleted) {
			name = "0 " + _achievement._id;
			_descriptionLabel.text = _achievement._postDescription;
			_inactiveSprite.gameObject.SetActive(false);
			_collectRewardSprite.gameObject.SetActive(false);			
			_activeSprite.gameObject.SetActive(true);			
		}
		else {
			name = "1 " + _achievement._id;
			_descriptionLabel.text =_achievement._preDescription;
			if(_achievement.isMet) {
				_collectRewardSprite.gameObject.SetActive(true);
			}
			else {
				_collectRewardSprite.gameObject.SetActive(false);
			}
			_inactiveSprite.gameObject.SetActive(true);			
			_activeSprite.gameObject.SetActive(false);			
			_priceLabel.text = _achievement._reward.ToString();
		}
	}
	
	public void ShareAchievement () {
		
	}
	
}
