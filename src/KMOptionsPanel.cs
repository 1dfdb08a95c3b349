/*
 * Options panel with paired on/off buttons for music and sound effects, each pair showing exactly
 * one button chosen from KMApplicationSettings. runInTween syncs both pairs with the stored
 * settings when the panel appears. Each Enable/Disable method writes the setting first and then
 * redraws its pair from it. While the panel is up the shared button bar shows Back; the bar is
 * deactivated once the panel is fully hidden.
 */
using UnityEngine;
using System.Collections;

public class KMOptionsPanel : KMTweenedPanel
{
   public GameObject _musicOnButton;
   public GameObject _musicOffButton;
   public GameObject _sfxOnButton;
   public GameObject _sfxOffButton;   

   /// <summary>
   /// The object is activated before the coroutine starts, since Unity cannot start coroutines on
   /// an inactive object. The coroutine waits one second, deactivates the panel and reports that
   /// initialization is done.
   /// </summary>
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
      
      _musicOnButton.SetActive(KMApplicationSettings.instance.isMusicEnabled);
      _musicOffButton.SetActive(!KMApplicationSettings.instance.isMusicEnabled);
      _sfxOnButton.SetActive(KMApplicationSettings.instance.isSFXEnabled);
      _sfxOffButton.SetActive(!KMApplicationSettings.instance.isSFXEnabled);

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

   /// <summary>
   /// The flag is read back from settings after writing, so the buttons show what the settings
   /// hold.
   /// </summary>
   public void DisableMusic()
   {
      KMApplicationSettings.instance.isMusicEnabled = false;
      _musicOnButton.SetActive(KMApplicationSettings.instance.isMusicEnabled);
      _musicOffButton.SetActive(!KMApplicationSettings.instance.isMusicEnabled);
   }

   public void EnableMusic()
   {
      KMApplicationSettings.instance.isMusicEnabled = true;
      _musicOnButton.SetActive(KMApplicationSettings.instance.isMusicEnabled);
      _musicOffButton.SetActive(!KMApplicationSettings.instance.isMusicEnabled);
   }

   public void DisableSFX()
   {
      KMApplicationSettings.instance.isSFXEnabled = false;
      _sfxOnButton.SetActive(KMApplicationSettings.instance.isSFXEnabled);
      _sfxOffButton.SetActive(!KMApplicationSettings.instance.isSFXEnabled);
   }

   public void EnableSFX()
   {
      KMApplicationSettings.instance.isSFXEnabled = true;
      _sfxOnButton.SetActive(KMApplicationSettings.instance.isSFXEnabled);
      _sfxOffButton.SetActive(!KMApplicationSettings.instance.isSFXEnabled);
   }

}
