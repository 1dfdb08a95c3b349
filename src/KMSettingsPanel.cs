/*
 * Settings panel using the same one-second activate, wait and hide setup as the other menu panels.
 * When shown, it fades its black page to 0.66 alpha over one second, calls the settings
 * placeholder on KMUpsightManager and shows Back on the shared button bar. Leaving hides Back, and
 * the bar is deactivated once the panel is fully hidden.
 */
using UnityEngine;
using System.Collections;

public class KMSettingsPanel : KMTweenedPanel
{
   public UIWidget _blackPage;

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

      TweenAlpha.Begin(_blackPage.gameObject, 1.0f, 0.66f);
      
      KMUpsightManager.instance.SettingsPlaceholder();
      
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
