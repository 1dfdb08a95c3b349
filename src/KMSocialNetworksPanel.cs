/*
 * Keeps a login sprite and a logout sprite matched to the social manager's login state, and shows
 * or hides a confirmation sub-panel with a tween while input is blocked. Login state is read when
 * the panel tweens in and again one second after each login or logout event. The shared buttons
 * panel's BACK widget is shown on entry and hidden on exit.
 */
using UnityEngine;
using System.Collections;

public class KMSocialNetworksPanel : KMTweenedPanel
{
    public UISprite _fbLoginSprite;
    public UISprite _fbLogoutSprite;
    public UIPanel _confirmationPanel;
    public UITweener _confirmationTweener;
    #region Virtual

    /// <summary>
    /// StartCoroutine needs an active object, so the object is activated first. InitializeCoroutine
    /// deactivates it after half a second and only then reports that initialization finished.
    /// </summary>
    public override void Initialize()
    {
        base.Initialize();

        gameObject.SetActive(true);

        StartCoroutine(InitializeCoroutine());
    }

    private IEnumerator InitializeCoroutine()
    {
        yield return new WaitForSeconds(0.5f);

        gameObject.SetActive(false);

        NotifyFinishedInitializing();
    }

    public override void runInTween()
    {
        base.runInTween();

        // The two sprites always get opposite states, so exactly one of them is visible.
        _fbLoginSprite.gameObject.SetActive(!KMSocialManager.instance.IsLoggedIntoFB());
        _fbLogoutSprite.gameObject.SetActive(KMSocialManager.instance.IsLoggedIntoFB());

        NGUITools.SetActive(KMButtonsPanel.instance.gameObject, true);
        KMButtonsPanel.instance.ShowWidget(KMButtonsPanel.Widget.BACK, _mainPanel.depth);
    }

    public override void runOutTween(KMTweenedPanel nextPanel)
    {
        base.runOutTween(nextPanel);

        KMButtonsPanel.instance.HideWidget(KMButtonsPanel.Widget.BACK);
    }
    #endregion

    #region Overridable
    protected override void OnFullyHidden()
    {
        base.OnFullyHidden();

        NGUITools.SetActive(KMButtonsPanel.instance.gameObject, false);
    }
    #endregion

    #region MonoBehaviour

    void Awake()
    {
        KMSocialManager.instance.event_KMSocialManager_LoggedIntoFB += handler_UpdateButtonsState;
        KMSocialManager.instance.event_KMSocialManager_LoggedOutFromFB += handler_UpdateButtonsState;
    }
    #endregion

    #region Handlers

    void handler_UpdateButtonsState()
    {
        // Invoke finds UpdateButtonStatus by its string name, so renaming that method silently
        // stops the delayed refresh.
        Invoke("UpdateButtonStatus", 1f);
    }

    void UpdateButtonStatus()
    {
        _fbLoginSprite.gameObject.SetActive(!KMSocialManager.instance.IsLoggedIntoFB());
        _fbLogoutSprite.gameObject.SetActive(KMSocialManager.instance.IsLoggedIntoFB());
    }
    #endregion

    #region Public

    /// <summary>
    /// Input stays disabled until the tweener finishes and calls on_ConfigurationWindowShown by
    /// name on this object.
    /// </summary>
    public void ShowConfirmationWindow()
    {
        KMPanelController.instance.disableInput();
        _confirmationPanel.gameObject.SetActive(true);
        _confirmationTweener.PlayForward();
        _confirmationTweener.eventReceiver = gameObject;
        _confirmationTweener.callWhenFinished = "on_ConfigurationWindowShown";
    }

    void on_ConfigurationWindowShown()
    {
        KMPanelController.instance.enableInput();
    }

    public void HideConfirmationWindow()
    {
        KMPanelController.instance.disableInput();
        // The sub-panel is deactivated only in on_ConfigurationWindowHidden, after the reverse
        // tween ends, so the fade-out stays visible.
        _confirmationTweener.PlayReverse();
        _confirmationTweener.eventReceiver = gameObject;
        _confirmationTweener.callWhenFinished = "on_ConfigurationWindowHidden";
    }

    void on_ConfigurationWindowHidden()
    {
        KMPanelController.instance.enableInput();
        _confirmationPanel.gameObject.SetActive(false);
    }
    #endregion
}
