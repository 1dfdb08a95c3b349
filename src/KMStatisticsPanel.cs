/*
 * Copies the player's best and lifetime totals into labels each time the panel tweens in, so the
 * values are refreshed on every visit. During Initialize the object is active for half a second,
 * then deactivated before it signals completion. It shows the shared buttons panel's BACK widget
 * on entry and hides it on exit.
 */
using UnityEngine;
using System.Collections;

public class KMStatisticsPanel : KMTweenedPanel
{
    public UILabel _highScoreLabel;
    public UILabel _coinsCollectedLabel;
    public UILabel _toysCollectedLabel;
    public UILabel _overallGCCollected;
    public UILabel _overallKCCollected;
    public UILabel _overallSmallToysCollected;
    public UILabel _overallMediumToysCollected;
    public UILabel _overallHeavyToysCollected;
    public UILabel _overallSpecialToysCollected;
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

        // Each label takes the matching KMPlayer field through ToString with no formatting, so a
        // high score of 12500 shows as "12500".
        _highScoreLabel.text = KMPlayer.instance.highScore.ToString();
        _coinsCollectedLabel.text = KMPlayer.instance.mostCoinsCollected.ToString();
        _toysCollectedLabel.text = KMPlayer.instance.mostToysCollected.ToString();
        _overallGCCollected.text = KMPlayer.instance.overallGCCollected.ToString();
        _overallKCCollected.text = KMPlayer.instance.overallKCCollected.ToString();
        _overallSmallToysCollected.text = KMPlayer.instance.overallSmallToysCollected.ToString();
        _overallMediumToysCollected.text = KMPlayer.instance.overallMediumToysCollected.ToString();
        _overallHeavyToysCollected.text = KMPlayer.instance.overallHeavyToysCollected.ToString();
        _overallSpecialToysCollected.text = KMPlayer.instance.overallSpecialToysCollected.ToString();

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

        // The whole buttons panel is deactivated only once this panel is fully hidden, after
        // runOutTween has already hidden BACK.
        NGUITools.SetActive(KMButtonsPanel.instance.gameObject, false);
    }
    #endregion
}
