/*
 * Builds one KMAchievementView per achievement held by the manager. Each view is cloned from a
 * prototype into the grid, one per frame, and stored by achievement id. The prototype is then
 * destroyed and the panel hides itself before reporting that initialization is finished. After
 * that, manager and player events refresh single rows or all rows, and while shown the panel
 * displays the back and coin buttons.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class KMAchievementsPanel : KMTweenedPanel {
	public KMAchievementManager _achievementManager;
	public KMAchievementView _achievementViewPrototype;
	public UIGrid _grid;
	public UIScrollView _scrollView;

	private Dictionary<string, KMAchievementView> _achievementViews = new Dictionary<string, KMAchievementView>();
	
	/// <summary>
	/// Handlers index _achievementViews by id, so they expect the view for that id to exist already
	/// when its event arrives.
	/// </summary>
	void Awake() {
		_achievementManager.event_KMAchievementManager_AchievementMetRequirements += handler_KMAchievementManager_AchievementMetRequirements;
		_achievementManager.event_KMAchievementManager_AchievementsChanged += handler_KMAchievementManager_AchievementsChanged;
		KMPlayer.instance.event_KMPlayer_AchievementCompleted += handler_KMPlayer_AchievementCompleted;
	}
	
	#region implemented abstract members of KMTweenedPanel
	public override void Initialize ()
	{
        base.Initialize();
		gameObject.SetActive(true);
		// The GameObject is activated first because Unity cannot start a coroutine on an inactive
		// object.
		StartCoroutine(InitializeCoroutine());
	}
	
	IEnumerator InitializeCoroutine()
	{
		foreach(KMAchievement achievement in _achievementManager._achievements) {
			GameObject achievementViewGO = NGUITools.AddChild(_grid.gameObject, _achievementViewPrototype.gameObject);
			KMAchievementView achievementView = achievementViewGO.GetComponent<KMAchievementView>();
			achievementView.SetAchievement(achievement);
			// A duplicate id replaces the earlier entry, and that earlier row stays in the grid
			// but is no longer refreshed.
			_achievementViews[achievement._id] = achievementView;
			// Yielding spreads the instantiation over frames, one row per frame.
			yield return null;
		}
		// The prototype is destroyed after the loop, so it does not appear as a row and cannot be
		// cloned by a second Initialize.
		Destroy(_achievementViewPrototype.gameObject);
		_grid.Reposition();
		
		yield return new WaitForSeconds(0.5f);
		gameObject.SetActive(false);
		NotifyFinishedInitializing();
	}
	
	void OnDestroy () {
			_achievementManager.event_KMAchievementManager_AchievementMetRequirements -= handler_KMAchievementManager_AchievementMetRequirements;
			_achievementManager.event_KMAchievementManager_AchievementsChanged -= handler_KMAchievementManager_AchievementsChanged;
		// Checked through existingInstance, so unsubscribing is skipped when no player exists.
		if (KMPlayer.existingInstance != null) {
			KMPlayer.instance.event_KMPlayer_AchievementCompleted -= handler_KMPlayer_AchievementCompleted;
		}
	}
	
	public override void runInTween()
	{
		base.runInTween();
        // The grid is laid out again and scrolled back to its start each time the panel is shown.
        _grid.Reposition();
        _scrollView.ResetPosition();
        KMUpsightManager.instance.AchievementPlaceholder();
		NGUITools.SetActive(KMButtonsPanel.instance.gameObject, true);
		KMButtonsPanel.instance.ShowWidget(KMButtonsPanel.Widget.BACK, _mainPanel.depth);
		KMButtonsPanel.instance.ShowWidget(KMButtonsPanel.Widget.COINS, _mainPanel.depth);
		VservPluginDemo.instance.ShowAchievementsAdv();
	}
	
	public override void runOutTween(KMTweenedPanel nextPanel)
	{
		base.runOutTween(nextPanel);
		KMButtonsPanel.instance.HideWidget(KMButtonsPanel.Widget.BACK);
        KMButtonsPanel.instance.HideWidget(KMButtonsPanel.Widget.COINS);
	}

	protected override void OnFullyHidden()
	{
		base.OnFullyHidden();
        NGUITools.SetActive(KMButtonsPanel.instance.gameObject, false);
	}
	#endregion
	
	public void ScrollUp() {
		// The large step moves the list far in one call; ScrollDown uses the same size with the
		// opposite sign.
		_scrollView.Scroll(5000f);
	}
	
	public void ScrollDown() {
		_scrollView.Scroll(-5000f);
	}
	
	void handler_KMAchievementManager_AchievementMetRequirements (string id)
	{
		// The row's state, and with it its sprites and name, may change, so the grid is laid out
		// again.
		_achievementViews[id].UpdateState();
		_grid.Reposition();
	}
	
	void handler_KMPlayer_AchievementCompleted (string id)
	{
		_achievementViews[id].UpdateState();
		_grid.Reposition();
	}
	
	/// <summary>
	/// Refreshes every row; used when the manager reports that the whole set changed.
	/// </summary>
	void handler_KMAchievementManager_AchievementsChanged ()
	{
		foreach(var achievementView in _achievementViews) {
			achievementView.Value.UpdateState();
		}
		_grid.Reposition();
	}
}
