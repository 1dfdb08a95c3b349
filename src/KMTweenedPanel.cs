/*
 * A UI panel that enters and leaves by playing its NGUI tweens forward or in reverse. Leaving
 * reverses every tween and disables the external colliders. After the longest tween's duration it
 * deactivates the panel and starts the next panel's in tween. Entering activates the panel, plays
 * the tweens forward and re-enables the colliders when the longest one ends. Subclasses hook
 * OnFullyHidden and OnFullyVisible, and must call NotifyFinishedInitializing themselves, since the
 * base Initialize never does.
 */
using DaikonForge.Tween;
using UnityEngine;

public class KMTweenedPanel : MonoBehaviour
{
	public delegate void KMTweenedPanel_StartedInitializing();

	public delegate void KMTweenedPanel_FinishedInitializing();

	public delegate void KMTweenedPanel_StartedHidingPanel();

	public delegate void KMTweenedPanel_FinishedShowingPanel();

	public UITweener[] _tweens;

	public Collider[] _externalColliders;

	public KMTweenedPanel _parentPanel;

	private KMTweenedPanel _nextPanel;

	public UIPanel[] _panelsOnPopup;

	public UIPanel _mainPanel;

	public event KMTweenedPanel_StartedInitializing event_KMTweenedPanel_StartedInitializing;

	public event KMTweenedPanel_FinishedInitializing event_KMTweenedPanel_FinishedInitializing;

	public static event KMTweenedPanel_StartedHidingPanel event_KMTweenedPanel_StartedHidingPanel;

	public static event KMTweenedPanel_FinishedShowingPanel event_KMTweenedPanel_FinishedShowingPanel;

	public KMTweenedPanel nextPanel
	{
		get
		{
			return _nextPanel;
		}
	}

	public KMTweenedPanel parentPanel
	{
		get
		{
			return _parentPanel;
		}
	}

	private void Start()
	{
	}

	public void ShowPanel()
	{
		if (KMTweenedPanel.event_KMTweenedPanel_StartedHidingPanel != null)
		{
			KMTweenedPanel.event_KMTweenedPanel_StartedHidingPanel();
		}
		// Panels are registered under their GameObject name, so this goes through the controller's
		// name lookup.
		KMPanelController.instance.KMPanelController_showPanel(base.name);
	}

	public virtual void Initialize()
	{
		if (this.event_KMTweenedPanel_StartedInitializing != null)
		{
			this.event_KMTweenedPanel_StartedInitializing();
		}
		UITweener[] tweens = _tweens;
		foreach (UITweener tweener in tweens)
		{
			// Puts each tween back at its start so the first in tween plays from the beginning.
			tweener.ResetToBeginning();
		}
	}

	protected void NotifyFinishedInitializing()
	{
		if (this.event_KMTweenedPanel_FinishedInitializing != null)
		{
			this.event_KMTweenedPanel_FinishedInitializing();
		}
	}

	public virtual void runOutTween(KMTweenedPanel nextPanel)
	{
		_nextPanel = nextPanel;
		float maxDuration = 0f;
		UITweener[] tweens = _tweens;
		foreach (UITweener tweener in tweens)
		{
			tweener.PlayReverse();
			maxDuration = Mathf.Max(maxDuration, tweener.duration);
		}
		Collider[] externalColliders = _externalColliders;
		foreach (Collider collider in externalColliders)
		{
			// These colliders stay off through the out tween and are turned back on only when this
			// panel next becomes fully visible.
			collider.enabled = false;
		}
		Invoke("hidePanel", maxDuration);
	}

	private void hidePanel()
	{
		NGUITools.SetActive(base.gameObject, false);
		OnFullyHidden();
		// _nextPanel is set only by runOutTween, so hidePanel relies on that call coming first.
		_nextPanel.runInTween();
	}

	protected virtual void OnFullyHidden()
	{
	}

	public virtual void runInTween()
	{
		NGUITools.SetActive(base.gameObject, true);
		float maxDuration = 0f;
		UITweener longestTweener = null;
		UITweener[] tweens = _tweens;
		foreach (UITweener tweener in tweens)
		{
			tweener.PlayForward();
			maxDuration = Mathf.Max(maxDuration, tweener.duration);
			// Picks the last tween whose duration equals the running maximum; for example,
			// durations 0.3, 0.5, 0.5 select the third. With no tweens the callback fires after 0
			// seconds.
			if (tweener.duration == maxDuration)
			{
				longestTweener = tweener;
			}
		}
		Invoke("OnFullyVisibleCallback", (longestTweener != null) ? longestTweener.duration : 0f);
	}

	private void OnFullyVisibleCallback()
	{
		Collider[] externalColliders = _externalColliders;
		foreach (Collider collider in externalColliders)
		{
			collider.enabled = true;
		}
		OnFullyVisible();
		if (KMTweenedPanel.event_KMTweenedPanel_FinishedShowingPanel != null)
		{
			KMTweenedPanel.event_KMTweenedPanel_FinishedShowingPanel();
		}
	}

	protected virtual void OnFullyVisible()
	{
	}

	private void Update()
	{
		// Back (Escape or Z) is handled only by the controller's current panel and only while
		// input is enabled.
		if (!KMPanelController.instance.isInputEnabled() || KMPanelController.instance.actualPanel != this || (!Input.GetKeyDown(KeyCode.Escape) && !Input.GetKeyDown(KeyCode.Z)))
		{
			return;
		}
		if (_parentPanel == null)
		{
			// With no parent this is the root panel, so back saves the player data and quits.
			GameController.instance.playerSerializer.Save();
			KMSoundFXPlayer.instance.ButtonClicked();
			Application.Quit();
		}
		else
		{
			// GetKeyDown fires once a press, so a key held through the transition does not go
			// up again on the parent.
			_parentPanel.ShowPanel();
			KMSoundFXPlayer.instance.ButtonClicked();
		}
	}
}
