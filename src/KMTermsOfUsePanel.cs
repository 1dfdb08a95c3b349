/*
 * Resets the scroll view each time the panel tweens in, and shows the shared BACK widget while the
 * panel is on screen. Initialize keeps the object active for half a second, then deactivates it
 * and reports completion.
 */
using UnityEngine;
using System.Collections;

public class KMTermsOfUsePanel : KMTweenedPanel
{
    public UIScrollView _scrollView;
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

        // Without this reset, a reader who scrolled earlier would return to the old offset instead
        // of the start position.
        _scrollView.ResetPosition();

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
