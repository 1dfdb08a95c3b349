/*
 * Runs an intro once application settings have loaded: if showIntro is set it plays two story
 * tweens, and otherwise it finishes at once. Every step is chained through Invoke by method name.
 * EnablePanelController cancels pending steps, reverses both tweens and finishes a second later,
 * which lets the SKIP widget cut the sequence short. FinishStory clears showIntro, starts panel
 * preparation and destroys this object.
 */
using UnityEngine;

public class KMStoryPanel : MonoBehaviour
{
    public UITweener _story1Tweener;
    public UITweener _story2Tweener;
    #region MonoBehaviour

    void Awake()
    {
        _story1Tweener.gameObject.SetActive(true);
        _story2Tweener.gameObject.SetActive(true);
        // Both tweeners are activated and reset so that the first PlayForward starts from the
        // beginning state.
        _story1Tweener.ResetToBeginning();
        _story2Tweener.ResetToBeginning();

        KMApplicationSettings.instance.event_KMApplicationSettings_Loaded += handler_KMApplicationSettings_Loaded;
    }

    void OnDestroy()
    {
        KMApplicationSettings.instance.event_KMApplicationSettings_Loaded -= handler_KMApplicationSettings_Loaded;
    }
    #endregion

    #region KMFacebookManager.

    void handler_KMApplicationSettings_Loaded()
    {
        if(KMApplicationSettings.instance.showIntro)
        {
            // Without a skip, the timing from this call is: story 1 at 1 s, hidden at 6 s, story 2
            // at 7 s, hidden at 12 s, EnablePanelController at 13 s, FinishStory at 14 s.
            Invoke("ShowStory1", 1);
        }
        else
        {
            FinishStory();
        }

        // Exceptions from FB.PublishInstall are swallowed, so the intro already scheduled above
        // goes on regardless. The flag is set only when the callback text is exactly "true".
        try
        {
            if(!KMApplicationSettings.instance.isInstallPublishedInFB)
            {
                FB.PublishInstall(handler_FacebookDelegate_OnInstallPublished);
            }
        }
        catch{}
    }

    void handler_FacebookDelegate_OnInstallPublished(FBResult fbResult)
    {
        if (fbResult.Text == "true")
        {
            KMApplicationSettings.instance.isInstallPublishedInFB = true;
        }
        else
        {
        }
    }
    #endregion

    #region Stories

    void ShowStory1()
    {
        _story1Tweener.PlayForward();
        KMButtonsPanel.instance.gameObject.SetActive(true);
        KMButtonsPanel.instance.ShowWidget(KMButtonsPanel.Widget.SKIP, GetComponent<UIPanel>().depth + 1);
        KMPanelController.instance.enableInput();
        Invoke("HideStory1", 5f);
    }

    void HideStory1()
    {
        _story1Tweener.PlayReverse();
        Invoke("ShowStory2", 1);
    }

    void ShowStory2()
    {
        _story2Tweener.PlayForward();
        Invoke("HideStory2", 5f);
    }

    void HideStory2()
    {
        _story2Tweener.PlayReverse();
        Invoke("EnablePanelController", 1f);
        KMButtonsPanel.instance.HideWidget(KMButtonsPanel.Widget.SKIP);
    }

    public void EnablePanelController()
    {
        CancelInvoke();
        _story1Tweener.PlayReverse();
        _story2Tweener.PlayReverse();
        KMButtonsPanel.instance.HideWidget(KMButtonsPanel.Widget.SKIP);

        Invoke("FinishStory", 1f);
    }

    void FinishStory()
    {
        KMApplicationSettings.instance.showIntro = false;
        KMButtonsPanel.instance.gameObject.SetActive(false);
        VservPluginDemo.instance.ShowLaunchAdv();
        KMPanelController.instance.StartPreparingPanels();
        Destroy(this.gameObject);
    }
    #endregion
}
