/*
 * Privacy-policy panel that activates itself to run a one-second setup coroutine, then hides
 * again. Each time it is shown, the scroll view returns to its start and the shared button bar
 * appears with Back. Back is hidden on the way out, and the bar is deactivated once the panel is
 * fully hidden.
 */
using UnityEngine;
using System.Collections;

public class KMPrivacyPolicyPanel : KMTweenedPanel
{
   public UIScrollView _scrollView;

   public override void Initialize()
   {
      base.Initialize();

      gameObject.SetActive(true);

      StartCoroutine(InitializeCoroutine());
   }

   private IEnumerator InitializeCoroutine()
   {
      yield return new WaitForSeconds(1.0f);

      gameObject.SetActive(false);

      NotifyFinishedInitializing();
   }

   public override void runInTween()
   {
      base.runInTween();

      _scrollView.ResetPosition();

      NGUITools.SetActive(KMButtonsPanel.instance.gameObject, true);
      KMButtonsPanel.instance.ShowWidget(KMButtonsPanel.Widget.BACK, _mainPanel.depth);
   }

   public override void runOutTween(KMTweenedPanel nextPanel)
   {
      base.runOutTween(nextPanel);

      KMButtonsPanel.instance.HideWidget(KMButtonsPanel.Widget.BACK);
   }

   protected override void OnFullyHidden()
   {
      base.OnFullyHidden();

      NGUITools.SetActive(KMButtonsPanel.instance.gameObject, false);
   }
}
