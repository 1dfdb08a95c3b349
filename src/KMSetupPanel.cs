/*
 * Setup panel with the one-second activate, wait and hide setup, whose KMParamWindow component is
 * enabled only while shown. Both tween methods look the component up on this object each time, so
 * it must be attached.
 */
using UnityEngine;
using System.Collections;

public class KMSetupPanel : KMTweenedPanel
{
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

      KMParamWindow paramWindow = GetComponent<KMParamWindow>();
      paramWindow.enabled = true;
   }
   
   public override void runOutTween(KMTweenedPanel nextPanel)
   {
      base.runOutTween(nextPanel);
      
      KMParamWindow paramWindow = GetComponent<KMParamWindow>();
      paramWindow.enabled = false;
   }
}
