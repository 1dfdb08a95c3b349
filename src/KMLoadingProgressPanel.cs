/*
 * Shows a progress bar driven by KMPanelController events. It starts transparent and fades in when
 * the total is announced. It then follows each current value as a fraction of that total, and
 * fades out and destroys itself once the bar is full.
 */
using UnityEngine;

public class KMLoadingProgressPanel : MonoBehaviour
{
   public UIProgressBar _progressBar;
   public UIPanel _panel;
   
   private int _totalProgress;
   private int _currentProgress;

   void Awake()
   {
      KMPanelController.instance.event_KMPanelController_TotalProgressCalculated += handler_KMPanelController_TotalProgressCalculated;
      KMPanelController.instance.event_KMPanelController_CurrentProgress += handler_KMPanelController_CurrentProgress;
      
      _panel.alpha = 0;
   }
   
   void OnDestroy()
   {
      KMPanelController.instance.event_KMPanelController_TotalProgressCalculated -= handler_KMPanelController_TotalProgressCalculated;
      KMPanelController.instance.event_KMPanelController_CurrentProgress -= handler_KMPanelController_CurrentProgress;
   }

   private void handler_KMPanelController_TotalProgressCalculated(int totalProgress)
   {
      TweenAlpha.Begin(_panel.gameObject, 1.0f, 1.0f);

      _progressBar.value = 0.0f;

      _totalProgress = totalProgress;
   }
   
   /// <summary>
   /// For example, 30 of a total of 120 sets the bar to 0.25. Only a value of exactly 1 starts the
   /// one-second fade-out and schedules destruction ten seconds later.
   /// </summary>
   private void handler_KMPanelController_CurrentProgress(int currentProgress)
   {
      _currentProgress = currentProgress;

      _progressBar.value = (float)_currentProgress / (float)_totalProgress;

      if (_progressBar.value == 1.0f)
      {
         TweenAlpha.Begin(_panel.gameObject, 1.0f, 0.0f);
         Destroy(gameObject, 10.0f);
      }
   }
}
