/*
 * On tween-in, activates a black overlay and fades its alpha to 0.66, and shows the shared BACK
 * widget until the panel tweens out. Initialize keeps the object active for half a second, then
 * deactivates it and reports completion.
 */
using UnityEngine;
using System.Collections;

public class KMSocialPanel : KMTweenedPanel
{
    public UIWidget _blackPage;
    #region Virtual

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

        _blackPage.gameObject.SetActive(true);
        // TweenAlpha.Begin takes the duration before the target alpha, so the overlay reaches 0.66
        // over one second.
        TweenAlpha.Begin(_blackPage.gameObject, 1f, 0.66f);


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
}
