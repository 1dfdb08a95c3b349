/*
 * Coordinates a set of tweened UI panels. It registers each panel by GameObject name and counts
 * their start and finish initialization events to report loading progress. Three seconds after all
 * started panels have finished, it shows the initial panel. It switches the current panel by
 * running one panel's out tween into the next one's in tween, and it turns the UI camera's input
 * on and off.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class KMPanelController : MonoBehaviour
{
	public delegate void KMPanelController_TotalProgressCalculated(int totalProgress);

	public delegate void KMPanelController_CurrentProgress(int currentProgress);

	public KMTweenedPanel _initialTweenedPanel;

	private KMTweenedPanel _actualPanel;

	public List<KMTweenedPanel> _tweenedPanels;

	private readonly Dictionary<string, KMTweenedPanel> _panels = new Dictionary<string, KMTweenedPanel>();

	private static KMPanelController _instance;

	public UICamera _uiCamera;

	private int _totalInitializationItems;

	private int _initializedInitializationItems;

	public event KMPanelController_TotalProgressCalculated event_KMPanelController_TotalProgressCalculated;

	public event KMPanelController_CurrentProgress event_KMPanelController_CurrentProgress;

	public static KMPanelController instance
	{
		get
		{
			if (_instance == null)
			{
				// Found lazily once and cached; a missing controller logs an error and returns
				// null.
				_instance = UnityEngine.Object.FindObjectOfType<KMPanelController>();
				if (_instance == null)
				{
					Debug.LogError("KMPanelController not found");
				}
			}
			return _instance;
		}
	}

	public KMTweenedPanel actualPanel
	{
		get
		{
			return _actualPanel;
		}
	}

	private void Start()
	{
		KMButtonsPanel.instance.Init();
	}

	public void StartPreparingPanels()
	{
		foreach (KMTweenedPanel tweenedPanel in _tweenedPanels)
		{
			tweenedPanel.event_KMTweenedPanel_StartedInitializing += handler_KMTweenedPanel_StartedInitializing;
			tweenedPanel.event_KMTweenedPanel_FinishedInitializing += handler_KMTweenedPanel_FinishedInitializing;
			// Keyed by GameObject name, so panels sharing a name overwrite each other in the
			// lookup.
			_panels[tweenedPanel.name] = tweenedPanel;
			tweenedPanel.Initialize();
		}
		if (this.event_KMPanelController_TotalProgressCalculated != null)
		{
			// The reported total is the list count, while the readiness check uses the number of
			// started-initializing events.
			this.event_KMPanelController_TotalProgressCalculated(_tweenedPanels.Count);
		}
	}

	private void handler_KMTweenedPanel_StartedInitializing()
	{
		_totalInitializationItems++;
	}

	private void handler_KMTweenedPanel_FinishedInitializing()
	{
		_initializedInitializationItems++;
		if (this.event_KMPanelController_CurrentProgress != null)
		{
			this.event_KMPanelController_CurrentProgress(_initializedInitializationItems);
		}
		ShowInitialPanelIfPossible();
	}

	private void ShowInitialPanelIfPossible()
	{
		// Compares only against panels that have raised their start event so far.
		if (_totalInitializationItems == _initializedInitializationItems)
		{
			NGUITools.SetActive(_initialTweenedPanel.gameObject, true);
			Invoke("ShowInitialPanel", 3f);
		}
	}

	private void ShowInitialPanel()
	{
		_initialTweenedPanel.ShowPanel();
		GameController.instance.Connect();
	}

	public void KMPanelController_showPanel(string panelName)
	{
		if (_actualPanel != null)
		{
			// The current panel hides first and then starts the new panel's in tween itself.
			// _actualPanel switches immediately, before any tween finishes. A name that was never
			// registered throws KeyNotFoundException.
			_actualPanel.runOutTween(_panels[panelName]);
			_actualPanel = _panels[panelName];
		}
		else
		{
			_actualPanel = _panels[panelName];
			_actualPanel.runInTween();
		}
	}

	public bool isInputEnabled()
	{
		bool flag = true;
		// Only useMouse is checked, which matches the other three flags as long as input changes
		// go through enableInput and disableInput.
		return _uiCamera.useMouse == flag;
	}

	public void enableInput()
	{
		_uiCamera.useMouse = true;
		_uiCamera.useTouch = true;
		_uiCamera.useKeyboard = true;
		_uiCamera.useController = true;
	}

	public void disableInput()
	{
		_uiCamera.useMouse = false;
		_uiCamera.useTouch = false;
		_uiCamera.useKeyboard = false;
		_uiCamera.useController = false;
	}
}
