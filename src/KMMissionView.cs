/*
 * Shows one mission slot in the list. Each update reads the mission at its index from
 * KMMissionsManager, shows either a skip button or a done marker, and turns skip input back on.
 * SkipMission lets the player pay 10 coins to mark the mission done.
 */
using UnityEngine;

public class KMMissionView : MonoBehaviour
{
    public UILabel[] _indexLabels;
    public UILabel _descriptionLabel;
    public UILabel _priceLabel;
    public UISprite _skipSprite;
    public GameObject _doneGO;
    public Collider _skipCollider;

    private int _missionIndex;

    public void SetMissionDetails(int missionIndex)
    {
        _missionIndex = missionIndex;
        UpdateMissionDetails();
    }

    /// <summary>
    /// Reads the marker's active state, so the result reflects what the row last displayed rather
    /// than the mission object itself.
    /// </summary>
    public bool IsDone()
    {
        return _doneGO.gameObject.activeInHierarchy;
    }

    public void EnableInput(bool enabled)
    {
        _skipCollider.enabled = enabled;
    }

    public void UpdateMissionDetails()
    {
        foreach (UILabel label in _indexLabels)
        {
            // Slot numbers are shown starting from 1.
            label.text = string.Format("{0}", _missionIndex + 1);
        }
        
        KMMission mission = KMMissionsManager.instance.currentMissions[_missionIndex];
        _descriptionLabel.text = KMMissionsManager.instance.currentMissions[_missionIndex]._name;
        // The price shown is the same 10-coin cost that SkipMission charges.
        _priceLabel.text = string.Format("{0}", 10);

        _skipSprite.gameObject.SetActive(mission.isDone == false);
        _doneGO.gameObject.SetActive(mission.isDone);

        // Input is turned on every time, so a caller that wants it off must call
        // EnableInput(false) after this.
        EnableInput(true);
    }

	public void SkipMission()
	{
		// A player with 10 coins can skip and is left with 0; a player with 9 coins gets no
		// change.
		if (KMPlayer.instance.coinsCount >= 10)
		{
        KMMission mission = KMMissionsManager.instance.currentMissions[_missionIndex];
        mission.isDone = true;

        KMPlayer.instance.AddCoins(-10);

        KMUpsightManager.instance.SkipMissionEvent(mission._name);
        
        _skipSprite.gameObject.SetActive(mission.isDone == false);
        _doneGO.gameObject.SetActive(mission.isDone);

        KMSoundFXPlayer.instance.PlaySpendingSound();
		}
    }
}
