/*
 * Runs the end-of-run results screen. Initialize builds three mission rows from a prototype, then
 * hides the panel. runInTween resets the labels, picks a shop offer, applies and saves the session
 * results, and shows the shared buttons. When the panel is fully visible, a chain of coroutines
 * counts up the points, then the coins, then runs CheckMissions, which re-enables the buy button
 * at its end. runOutTween stops that chain, moves to the next mission set when every current
 * mission is done, saves again and hides the buttons.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// This panel is a bit different than the others - it has to handle showing a bunch of builtin tweeners.
/// </summary>
public class KMGameOverPanel : KMTweenedPanel
{
    public UILabel _collectedCoinsLabel;
    public UILabel _collectedPointsLabel;
    public UILabel _multiplierLabel;

    public KMMissionView _missionViewPrototype;
    public UIGrid _missionsGrid;

    public UISprite _itemSprite;
    public UILabel _priceLabel;
    public UILabel _itemNameLabel;
    public UISprite _buyButton;

    public UIWidget _blackPage;

    public AudioSource _scoreAscendSound;
    public AudioSource _scoreLoopSound;
    public AudioSource _coinsAscendSound;
    public AudioSource _coinsLoopSound;
    public AudioSource _coinsEndingSound;

    public AudioSource _missionCompleteSound;

    public GameObject _advertGO;
    public GameObject _noMoreAdvertGO;

    public UITweener[] _multiplierTweeners;
    public UITweener _finalScoreTweener;
    public UILabel _highScoreIndicatorLabel;

    public UIPanel _buyMorePanel;
    public UITweener _buyMoreTweener;

    /// <summary>
    /// One row per mission slot, filled by InitializeCoroutine. Index i here matches index i in
    /// KMMissionsManager.currentMissions.
    /// </summary>
    private KMMissionView[] _missionViews = new KMMissionView[3];
    /// <summary>
    /// Set by FillRandomShopItem. While it is null, BuyOfferedPowerup does nothing.
    /// </summary>
    private KMPowerup _offeredPowerup;
    private KMPowerup.Level _offeredPowerupLevel;

    private void Awake()
    {
        // These subscriptions are removed again in OnDestroy.
        KMApplicationSettings.instance.event_KMApplicationSettings_SFXEnabled += handler_KMApplicationSettings_SFXChanged;
        KMApplicationSettings.instance.event_KMApplicationSettings_Loaded += handler_KMApplicationSettings_Loaded;

        // Applies the current setting at once instead of waiting for the first event.
        handler_KMApplicationSettings_SFXChanged(KMApplicationSettings.instance.isSFXEnabled);
    }

	private void OnDestroy()
	{
		// Unsubscribes only when a settings object still exists at teardown.
		if (KMApplicationSettings.existingInstance != null)
		{
			KMApplicationSettings.existingInstance.event_KMApplicationSettings_SFXEnabled -= handler_KMApplicationSettings_SFXChanged;
			KMApplicationSettings.existingInstance.event_KMApplicationSettings_Loaded -= handler_KMApplicationSettings_Loaded;
		}
	}

    /// <summary>
    /// Only these three sources are muted or unmuted by the SFX setting.
    /// </summary>
    private void handler_KMApplicationSettings_SFXChanged(bool sfxEnabled)
    {
        _scoreAscendSound.mute = !sfxEnabled;
        _coinsAscendSound.mute = !sfxEnabled;
        _missionCompleteSound.mute = !sfxEnabled;
    }

    private void handler_KMApplicationSettings_Loaded()
    {
        handler_KMApplicationSettings_SFXChanged(KMApplicationSettings.instance.isSFXEnabled);
    }


    public override void Initialize()
    {
        base.Initialize();
        // Unity cannot start a coroutine on an inactive object, so the panel is activated before
        // the coroutine starts.
        this.gameObject.SetActive(true);
        StartCoroutine(InitializeCoroutine());
    }

    private IEnumerator InitializeCoroutine()
    {
        // Creates one row per frame; the yield spreads the instantiation cost over three frames.
        for (int i = 0; i < 3; i++)
        {
            GameObject missionViewGO = NGUITools.AddChild(_missionsGrid.gameObject, _missionViewPrototype.gameObject);
            missionViewGO.name = i.ToString() + " mission";
            KMMissionView missionView = missionViewGO.GetComponent<KMMissionView>();
            missionView.SetMissionDetails(i);
            _missionViews[i] = missionView;
            yield return null;
        }
        // After this the prototype is gone, so the row-building step can only work once.
        GameObject.Destroy(_missionViewPrototype.gameObject);
        _missionsGrid.Reposition();

        // Waits half a second before hiding the panel and reporting that initialization is
        // finished.
        yield return new WaitForSeconds(0.5f);

        this.gameObject.SetActive(false);
        NotifyFinishedInitializing();
    }
    
    public override void runInTween()
    {
        base.runInTween();
        
        // Zero is the starting value for the count-up animations that run once the panel is
        // visible.
        _collectedCoinsLabel.text = "0";
        _collectedPointsLabel.text = "0";
        _multiplierLabel.text = KMPlayer.instance.gameSession.totalScoreMultiplier.ToString();

        FillRandomShopItem();

		// The comparison runs before ApplyResults is called further down.
		bool isHighScore = KMPlayer.instance.gameSession.totalScore > KMPlayer.instance.highScore;
        _highScoreIndicatorLabel.gameObject.SetActive(isHighScore);
        _finalScoreTweener.enabled = isHighScore;
        if (isHighScore)
        {
            KMSocialManager.instance.ShareScore(KMPlayer.instance.gameSession.totalScore);
        }
        else
        {
            // Without a high score the tweener stays off, and the scale is set back to one so the
            // label does not keep a size from an earlier animation.
            _finalScoreTweener.transform.localScale = Vector3.one;
        }

        // set collected points to players
        KMPlayer.instance.gameSession.ApplyResults();

        // animate
        TweenAlpha.Begin(_blackPage.gameObject, 1f, 0.66f);
        
        for (int i = 0; i < 3; i++)
        {
            _missionViews[i].UpdateMissionDetails();
        }

        _buyButton.collider.enabled = false;
        // Only non-null slots are refreshed here. Their skip buttons are turned off, because
        // UpdateMissionDetails turns them back on.
        for (int i = 0; i < 3; i++)
        {
            KMMission mission = KMMissionsManager.instance.currentMissions[i];

            if (mission != null)
            {
                _missionViews[i].UpdateMissionDetails();
                _missionViews[i].EnableInput(false);
                mission.CheckObjectives();
            }
        }

        // The multiplier pulse stays off until PresentPointCollection starts it.
        foreach (UITweener tweener in _multiplierTweeners)
        {
            tweener.enabled = false;
        }

        // save progress
        GameController.instance.playerSerializer.Save();
        // Kept off after saving; CheckMissions enables it again at its end.
        _buyButton.collider.enabled = false;

        KMUpsightManager.instance.GameOverPlaceholder();

        // Rewinds and hides the buy-more popup so no state carries over from a previous game over.
        _buyMoreTweener.ResetToBeginning();
        _buyMorePanel.gameObject.SetActive(false);

        NGUITools.SetActive(KMButtonsPanel.instance.gameObject, true);
        // Each button is shown at this panel's depth so that it draws with the panel.
        KMButtonsPanel.instance.ShowWidget(KMButtonsPanel.Widget.BACK, _mainPanel.depth);
        KMButtonsPanel.instance.ShowWidget(KMButtonsPanel.Widget.COINS, _mainPanel.depth);
        KMButtonsPanel.instance.ShowWidget(KMButtonsPanel.Widget.SHOP, _mainPanel.depth);

        VservPluginDemo.instance.ShowGameOverAdv();
    }

    protected override void OnFullyVisible()
    {
        // Starts the chain: points, then coins, then missions.
        StartCoroutine(PresentPointCollection());
    }

    protected override void OnFullyHidden()
    {
        base.OnFullyHidden();

        NGUITools.SetActive(KMButtonsPanel.instance.gameObject, false);
    }

	/// <summary>
	/// Counts the points label up over the length of the ascend clip. For example, with a score of
	/// 1000 and a 2 s clip, the label reads 250 after 0.5 s.
	/// </summary>
	private IEnumerator PresentPointCollection()
    {
		// visual follow-up for earned points
		_scoreAscendSound.timeSamples = 0;
		_scoreAscendSound.Play();

		int totalPointsCollected = KMPlayer.instance.gameSession.totalScore;

		// A score of zero or less skips both the pulse and the count, and the label jumps straight
		// to the total.
		if (totalPointsCollected > 0)
		{
			foreach (UITweener tweener in _multiplierTweeners)
			{
				TweenScale tweenScale = tweener as TweenScale;

				// Makes the multiplier pulse between normal and double scale while the count runs.
				tweenScale.from = 1f * Vector3.one;
				tweenScale.to = 2f * Vector3.one;

				tweenScale.ResetToBeginning();
				tweenScale.style = UITweener.Style.PingPong;
				tweenScale.enabled = true;

				tweenScale.PlayForward();
			}

			float startTime = KMTime.instance._time;
			float endTime = KMTime.instance._time + _scoreAscendSound.clip.length;

			// Uses KMTime rather than frame counts, so the count lasts exactly as long as the
			// sound.
			while (endTime > KMTime.instance._time)
			{
				yield return new WaitForEndOfFrame();

				// progress from 0 to 1
				float progress = (KMTime.instance._time - startTime) / _scoreAscendSound.clip.length;
				// The last frame can land past endTime, so progress is clamped to 1.
				progress = Mathf.Min(1f, progress);

				int points = (int)(totalPointsCollected * progress);
				_collectedPointsLabel.text = points.ToString();
			}

			// Stops the pulse and eases each multiplier back to scale one over one second.
			foreach (UITweener tweener in _multiplierTweeners)
			{
				tweener.enabled = false;
				TweenScale.Begin(tweener.gameObject, 1f, Vector3.one);
			}
		}

		yield return new WaitForEndOfFrame();

		// Casting to int truncates the last counted value, so the exact total is written here.
		_collectedPointsLabel.text = totalPointsCollected.ToString();
		_scoreAscendSound.Stop();

        // Starts the coin count only after the point count has finished.
        StartCoroutine(PresentCoinsCollection());

		yield return null;
    }

	/// <summary>
	/// Uses the same timed count-up as the points, driven by the coin ascend clip.
	/// </summary>
	private IEnumerator PresentCoinsCollection()
    {
        _coinsAscendSound.timeSamples = 0;
        _coinsLoopSound.timeSamples = 0;
        _coinsEndingSound.timeSamples = 0;
        _coinsAscendSound.Play();

        int totalCoinsCollected = KMPlayer.instance.gameSession.collectedGoldValue;

        if (totalCoinsCollected > 0)
        {
            float startTime = KMTime.instance._time;
            float endTime = KMTime.instance._time + _coinsAscendSound.clip.length;

            while (endTime > KMTime.instance._time)
            {
                yield return new WaitForEndOfFrame();

                // progress from 0 to 1
                float progress = (KMTime.instance._time - startTime) / _coinsAscendSound.clip.length;
                progress = Mathf.Min(1f, progress);
            
                int coins = (int)(totalCoinsCollected * progress);
                _collectedCoinsLabel.text = coins.ToString();
            }
        }

        yield return new WaitForEndOfFrame();

        _collectedCoinsLabel.text = totalCoinsCollected.ToString();
        _coinsAscendSound.Stop();

        // Started by name, the same way BuyOfferedPowerup starts it.
        StartCoroutine("CheckMissions");

        yield return null;
    }

    /// <summary>
    /// Refreshes each row that is not yet showing as done. When a mission has just been completed,
    /// it plays the completion sound and waits 2 s before the next row, so each completion is heard
    /// on its own. Rows already marked done are skipped, so running this again after a purchase
    /// does not replay sounds for missions that were already complete.
    /// </summary>
    private IEnumerator CheckMissions()
    {
        for (int i = 0; i < 3; i++)
        {
            KMMission mission = KMMissionsManager.instance.currentMissions[i];

            if (mission != null)
            {
                if (_missionViews[i].IsDone() == false)
                {
                    _missionViews[i].UpdateMissionDetails();
                    
                    if (mission.isDone)
                    {
                        _missionCompleteSound.Play();

                        yield return new WaitForSeconds(2f);
                    }
                }
            }
        }
        _buyButton.collider.enabled = true;

        yield return null;
    }

    public override void runOutTween(KMTweenedPanel nextPanel)
    {
        // Sends an analytics event that depends on which panel comes next.
        if (nextPanel as KMGameOverPanel != null)
        {
            KMUpsightManager.instance.ReplayGameEvent();
        }
        if (nextPanel as KMShopPanel != null)
        {
            KMUpsightManager.instance.ShopFromGameOverEvent();
        }

        base.runOutTween(nextPanel);

        // Stops the count-up chain so it cannot keep writing labels or turn the buy button back on
        // after the panel leaves.
        StopAllCoroutines();
        _scoreAscendSound.Stop();
        _scoreLoopSound.Stop();
        _coinsAscendSound.Stop();
        _coinsLoopSound.Stop();
        
        // update set index
        bool allMissionsComplete = true;
        for (int i = 0; i < 3; i++)
        {
            KMMission mission = KMMissionsManager.instance.currentMissions[i];
            if (mission != null)
            {
                if (mission.isDone == false)
                {
                    allMissionsComplete = false;
                    break;
                }
            }
        }

        if (allMissionsComplete)
        {
            // set setIndex
            if (KMMissionsManager.instance.data._setIndex + 1 != KMMissionsManager.instance._missionsSets.Length)
            {
                // Builds a new Data object from its constructor, with only _setIndex changed, and
                // replaces the manager's data with it.
                KMMissionsManager.Data dataCopyWithUpdatedSetIndex = new KMMissionsManager.Data(false);
                dataCopyWithUpdatedSetIndex._setIndex = KMMissionsManager.instance.data._setIndex + 1;
                KMMissionsManager.instance.data = dataCopyWithUpdatedSetIndex;
            }
        }

        // Saves again so that a changed set index is stored.
        GameController.instance.playerSerializer.Save();
        KMButtonsPanel.instance.HideWidget(KMButtonsPanel.Widget.BACK);
        KMButtonsPanel.instance.HideWidget(KMButtonsPanel.Widget.COINS);
        KMButtonsPanel.instance.HideWidget(KMButtonsPanel.Widget.SHOP);
    }

    /// <summary>
    /// Offers a powerup the player does not own at BASIC level, or an owned one at its next level.
    /// Powerups already at their max level are left out. One candidate is picked by walking the
    /// dictionary up to a random position.
    /// </summary>
    private void FillRandomShopItem()
    {
        Dictionary<KMPowerup, KMPowerup.Level> suggestedItems = new Dictionary<KMPowerup, KMPowerup.Level>();
        foreach (KMPowerup pfPowerup in KMPowerupManager.instance._powerupPFs)
        {
            if (KMPlayer.instance.HasPowerup(pfPowerup._id) == false)
            {
                suggestedItems[pfPowerup] = KMPowerup.Level.BASIC; 
            }
            else if (pfPowerup._maxLevel != KMPlayer.instance.PowerupLevel(pfPowerup._id))
            {
                suggestedItems[pfPowerup] = KMPlayer.instance.PowerupLevel(pfPowerup._id) + 1; 
            }
        }

        if (suggestedItems.Count > 0)
        {
            // The int overload's upper bound is exclusive, so 3 candidates give an index from 0 to
            // 2.
            int randomIndex = Random.Range(0, suggestedItems.Count);

            int pointer = 0;
            foreach (KeyValuePair<KMPowerup, KMPowerup.Level> suggestedItem in suggestedItems)
            {
                if (pointer == randomIndex)
                {
                    _offeredPowerup = suggestedItem.Key;
                    _offeredPowerupLevel = suggestedItem.Value;
                    break;
                }
                pointer ++;
            }

            // Names, prices and sprite names are indexed by the level cast to int.
            _itemNameLabel.text = "Get \"" + string.Format("{0}", _offeredPowerup._names[(int)_offeredPowerupLevel]) + "\"";
            _priceLabel.text = string.Format("{0}", _offeredPowerup._prices[(int)_offeredPowerupLevel]);
            
            // With no sprite names per level, it uses the sprite of the first UISprite on the
            // powerup that shares the item sprite's atlas. If none matches, the sprite stays as it
            // was.
            if (_offeredPowerup._spriteNames.Length == 0)
            {
                UISprite[] sprites = _offeredPowerup.GetComponents<UISprite>();
                foreach (UISprite sprite in sprites)
                {
                    if (sprite.atlas == _itemSprite.atlas)
                    {
                        _itemSprite.spriteName = sprite.spriteName;
                        break;
                    }
                }
            }
            else
            {
                _itemSprite.spriteName = _offeredPowerup._spriteNames[(int)_offeredPowerupLevel];
            }

            _buyButton.alpha = 1f;
        }
        _advertGO.SetActive(suggestedItems.Count > 0);
        // Reads activeInHierarchy, so the fallback object also appears whenever the advert's
        // parent is inactive.
        _noMoreAdvertGO.SetActive(_advertGO.activeInHierarchy == false);
    }

    /// <summary>
    /// A player who can pay the price exactly (price 50, coins 50) can buy. Otherwise the buy-more
    /// popup opens, and input stays blocked until its tween finishes.
    /// </summary>
    public void BuyOfferedPowerup()
    {
        if (_offeredPowerup != null)
        {
            if (_offeredPowerup._prices[(int)_offeredPowerupLevel] <= KMPlayer.instance.coinsCount)
            {
                // Off until the CheckMissions started below enables it again.
                _buyButton.collider.enabled = false;

                // After the upgrade, a new offer is picked and the missions are checked again.
                KMSoundFXPlayer.instance.PlaySpendingSound();

                KMPlayer.instance.UpgradePowerUp(_offeredPowerup._id);
                FillRandomShopItem();

                StartCoroutine("CheckMissions");
            }
            else
            {
                KMPanelController.instance.disableInput();

                _buyMorePanel.gameObject.SetActive(true);
                _buyMoreTweener.PlayForward();
                // The NGUI tweener calls the named method on this object when the tween finishes.
                _buyMoreTweener.eventReceiver = gameObject;
                _buyMoreTweener.callWhenFinished = "ShowBuyMoreWindow";

                KMSoundFXPlayer.instance.ButtonClicked();
            }
        }
    }

    void ShowBuyMoreWindow()
    {
        KMPanelController.instance.enableInput();
    }

    /// <summary>
    /// Plays the popup tween backwards with input blocked. The callback then unblocks input and
    /// deactivates the popup.
    /// </summary>
    public void HideGetMoreWindow()
    {
        KMPanelController.instance.disableInput();
        _buyMoreTweener.PlayReverse();
        _buyMoreTweener.eventReceiver = gameObject;
        _buyMoreTweener.callWhenFinished = "HandleHidingBuyMoreWindow";
    }

    void HandleHidingBuyMoreWindow()
    {
        KMPanelController.instance.enableInput();
        _buyMorePanel.gameObject.SetActive(false);
    }
}
