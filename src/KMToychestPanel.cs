/*
 * Shows the image challenge. When shown, it fades in a dark backing page and refreshes its
 * widgets. Once fully visible, it claims the toys collected so far, which saves them and makes
 * tiles react to the ToyClaimed events. The reward is claimed only when the challenge is complete,
 * and UpdateWidgets derives every widget's visibility from isClaimed and IsCompleted.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class KMToychestPanel : KMTweenedPanel {
	public UISprite _jigsawSprite;
	public UISprite _coinSprite;
	public UILabel _rewardLabel;
	public UISprite _rewardSprite;
	public UILabel _hintLabel;
	public UILabel _completedLabel;
	public UIWidget _blackPage;
	public UITexture _darkTexture;
	
	void Awake () {
		KMPlayer.instance.imageChallenge.event_ImageChallenge_Completed += handler_ImageChallenge_Completed;
	}
	
	void OnDestroy () {
		if (KMPlayer.existingInstance != null) {
			KMPlayer.instance.imageChallenge.event_ImageChallenge_Completed -= handler_ImageChallenge_Completed;
		}
	}

	#region implemented abstract members of KMTweenedPanel
	public override void Initialize ()
	{
        base.Initialize();
		gameObject.SetActive(true);
		StartCoroutine(InitializeCoroutine());
	}

	IEnumerator InitializeCoroutine()
	{
		yield return new WaitForSeconds(0.1f);
		gameObject.SetActive(false);
		NotifyFinishedInitializing();
	}
	
	public override void runInTween()
	{
		base.runInTween();
		_blackPage.gameObject.SetActive(true);
		// Fades the backing page to alpha 0.66 over one second.
		TweenAlpha.Begin(_blackPage.gameObject, 1f, 0.66f);
        KMUpsightManager.instance.ChallengePlaceholder();
        UpdateWidgets();
        NGUITools.SetActive(KMButtonsPanel.instance.gameObject, true);
        KMButtonsPanel.instance.ShowWidget(KMButtonsPanel.Widget.BACK, _mainPanel.depth);
	}

	public override void runOutTween(KMTweenedPanel nextPanel)
	{
		base.runOutTween(nextPanel);
		KMButtonsPanel.instance.HideWidget(KMButtonsPanel.Widget.BACK);
	}

    protected override void OnFullyVisible()
    {
        // Running this each time the panel finishes showing claims every toy caught since the last
        // visit.
        ClaimToys();
    }

	protected override void OnFullyHidden()
	{
		base.OnFullyHidden();
        NGUITools.SetActive(KMButtonsPanel.instance.gameObject, false);
	}
	#endregion

	public void ClaimToys()
	{
		KMPlayer.instance.imageChallenge.ClaimCollectedToys();
	}

	public void ClaimReward() {
		// Calling again after claiming still passes, since only completion is checked here.
		if(KMPlayer.instance.imageChallenge.IsCompleted()) {
			KMPlayer.instance.imageChallenge.ClaimReward();
			UpdateWidgets();
		}
	}
	
	void handler_ImageChallenge_Completed (KMSpecialToy specialToy)
	{
		UpdateWidgets();
	}
	
	/// <summary>
	/// Unclaimed and incomplete shows the hint, dark texture and coin. Unclaimed and complete swaps
	/// the hint for the reward sprite. Claimed shows only the completed label. The reward text
	/// needs specialToyPF to be set.
	/// </summary>
	void UpdateWidgets() {
		_darkTexture.gameObject.SetActive(!KMPlayer.instance.imageChallenge.isClaimed);
		_rewardLabel.text = KMPlayer.instance.imageChallenge.specialToyPF._reward.ToString();
		_rewardSprite.gameObject.SetActive(KMPlayer.instance.imageChallenge.IsCompleted() && !KMPlayer.instance.imageChallenge.isClaimed);
		_hintLabel.gameObject.SetActive(!KMPlayer.instance.imageChallenge.IsCompleted() && !KMPlayer.instance.imageChallenge.isClaimed);
		_completedLabel.gameObject.SetActive(KMPlayer.instance.imageChallenge.isClaimed);
		_coinSprite.gameObject.SetActive(!KMPlayer.instance.imageChallenge.isClaimed);		
	}}
