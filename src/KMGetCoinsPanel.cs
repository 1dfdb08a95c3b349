/*
 * Coin shop screen. It shows a disconnected panel or the packs and purchase list, depending on the
 * Game Center connection status. That status is checked when the panel tweens in and on every
 * connect or disconnect event. While the panel is current it also shows the back, coins and logout
 * widgets. Initialization fills the info text, keeps the object active for half a second, hides it
 * again and reports that it has finished.
 */
using UnityEngine;
using System.Collections;

public class KMGetCoinsPanel : KMTweenedPanel
{
	public UIPanel _disconnectedPanel;
    public UIPanel _packsPanel;
    public UIPanel _iapListPanel;

    public UIGrid _iapsGrid;
    public UIScrollView _iapsScrollView;

    public KMIAPProductsPanel _iapProductPanel;

    public UILabel _infoLabel;

	public override void Initialize()
    {
        base.Initialize();
        gameObject.SetActive(true);

        StartCoroutine(InitializeCoroutine());
    }

    IEnumerator InitializeCoroutine()
    {
        // The label's own text is the format string, so its {0} becomes the Game Center name.
        // After the first call no placeholder remains, and a second call would leave the text
        // unchanged.
        _infoLabel.text = string.Format(_infoLabel.text, KMGameCenterManager.instance.GameCenterName());
        yield return new WaitForSeconds(0.5f);
        gameObject.SetActive(false);
        NotifyFinishedInitializing();
        yield return null;
    }

    void Awake()
    {
        KMGameCenterManager.instance.event_KMGameCenterManager_Connected += handler_KMGameCenterManager_Connected;
        KMGameCenterManager.instance.event_KMGameCenterManager_Disconnected += handler_KMGameCenterManager_Disconnected;
    }

    void OnDestroy()
    {
        // Unsubscribing is skipped when no manager instance exists any more.
        if (KMGameCenterManager.existingInstance != null)
        {
            KMGameCenterManager.instance.event_KMGameCenterManager_Connected -= handler_KMGameCenterManager_Connected;
            KMGameCenterManager.instance.event_KMGameCenterManager_Disconnected -= handler_KMGameCenterManager_Disconnected;
        }
    }
	
	public override void runInTween()
    {
        base.runInTween();

        NGUITools.SetActive(KMButtonsPanel.instance.gameObject, true);
        KMButtonsPanel.instance.ShowWidget(KMButtonsPanel.Widget.BACK, this._mainPanel.depth);
        KMButtonsPanel.instance.ShowWidget(KMButtonsPanel.Widget.COINS, this._mainPanel.depth);
        // The logout widget appears only while connected; the connect and disconnect handlers
        // update it later.
        if (KMGameCenterManager.instance.connectionStatus == KMAbstractGameCenter.ConnectionStatus.CONNECTED)
        {
            KMButtonsPanel.instance.ShowWidget(KMButtonsPanel.Widget.LOGOUT, this._mainPanel.depth);
        }

        UpdatePanelsState();
    }

    public override void runOutTween(KMTweenedPanel nextPanel)
    {
        base.runOutTween(nextPanel);
        KMButtonsPanel.instance.HideWidget(KMButtonsPanel.Widget.BACK);
        KMButtonsPanel.instance.HideWidget(KMButtonsPanel.Widget.COINS);
        // If the connection dropped while this panel was current, the disconnect handler has
        // already hidden the widget.
        if (KMGameCenterManager.instance.connectionStatus == KMAbstractGameCenter.ConnectionStatus.CONNECTED)
        {
            KMButtonsPanel.instance.HideWidget(KMButtonsPanel.Widget.LOGOUT);
        }
    }

    protected override void OnFullyHidden()
    {
        base.OnFullyHidden();

        NGUITools.SetActive(KMButtonsPanel.instance.gameObject, false);
    }

    void handler_KMGameCenterManager_Connected()
    {
        UpdatePanelsState();
        // The widget changes only when this is the current panel; runInTween handles the case when
        // the panel is later shown.
        if (KMPanelController.instance.actualPanel == this)
        {
            KMButtonsPanel.instance.ShowWidget(KMButtonsPanel.Widget.LOGOUT, this._mainPanel.depth);
        }
    }

    void handler_KMGameCenterManager_Disconnected()
    {
        // Product views are destroyed on disconnect, so stale items do not remain if the panel
        // reconnects.
        _iapProductPanel.ClearIAPItems();
        UpdatePanelsState();
        if (KMPanelController.instance.actualPanel == this)
        {
            KMButtonsPanel.instance.HideWidget(KMButtonsPanel.Widget.LOGOUT);
        }
    }

    void UpdatePanelsState()
    {
        bool isConnected = (KMGameCenterManager.instance.connectionStatus == KMAbstractGameCenter.ConnectionStatus.CONNECTED);
        _disconnectedPanel.gameObject.SetActive(!isConnected);
        _packsPanel.gameObject.SetActive(isConnected);
        // The list follows activeInHierarchy rather than the connection flag. If this panel's own
        // object is inactive, the list stays hidden even when connected.
        _iapListPanel.gameObject.SetActive(_packsPanel.gameObject.activeInHierarchy);

        // The grid and scroll view are re-laid out because their visible children may just have
        // changed.
        _iapsGrid.Reposition();
        _iapsScrollView.ResetPosition();
    }
}
