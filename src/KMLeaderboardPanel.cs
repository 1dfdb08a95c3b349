/*
 * Shows a leaderboard of up to 100 rows fed by the game-center manager, and swaps between a login
 * view and the score views by connection state. Setup clones the row prototype 100 times, then
 * hides the panel and reports readiness. While the panel is current, connecting turns leaderboard
 * reading on and leaving or disconnecting turns it off. Each ScoresRead event writes names and
 * scores into the rows in order.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class KMLeaderboardPanel : KMTweenedPanel
{
   public UIGrid _recordsGrid;
   public KMLeaderboardRecordView _recordViewPrototype;
   public UIScrollView _scrollView;
   public UILabel _highScore;
   
   public UIPanel _leaderboardPanel;
   public UIPanel _scoresPanel;
   public UIPanel _loginPanel;
   
   public UILabel _infoLabel;

   /// <summary>
   /// Filled in rank order by InitializeCoroutine, so index i holds the row labelled i+1.
   /// </summary>
   private List<KMLeaderboardRecordView> _recordViews = new List<KMLeaderboardRecordView>();

   void Awake()
   {   
      KMGameCenterManager.instance.event_KMGameCenterManager_Connected += handler_KMGameCenterManager_Connected;
      KMGameCenterManager.instance.event_KMGameCenterManager_Disconnected += handler_KMGameCenterManager_Disconnected;
	  KMGameCenterManager.instance.event_KMGameCenterManager_ScoresRead += handler_KMGameCenterManager_ScoresRead;
   }
   
   void OnDestroy()
   {
      if (KMGameCenterManager.existingInstance != null)
      {
         KMGameCenterManager.existingInstance.event_KMGameCenterManager_Connected -= handler_KMGameCenterManager_Connected;
         KMGameCenterManager.existingInstance.event_KMGameCenterManager_Disconnected -= handler_KMGameCenterManager_Disconnected;
		 KMGameCenterManager.instance.event_KMGameCenterManager_ScoresRead -= handler_KMGameCenterManager_ScoresRead;
      }
   }

   /// <summary>
   /// Expects scores to be non-empty and no longer than _recordViews (100 rows). The first entry
   /// becomes the high-score label and entry i fills row i+1. Rows past scores.Length keep what
   /// they showed before.
   /// </summary>
   private void handler_KMGameCenterManager_ScoresRead(KMAbstractGameCenter.Score[] scores)
   {
      _highScore.text = scores[0]._score.ToString();

      for (int i = 0; i != scores.Length; ++i)
      {
         _recordViews[i].SetRecord(scores[i]._playerName, scores[i]._score);
      }
   }


   public override void Initialize()
   {
      base.Initialize();

      gameObject.SetActive(true);

      StartCoroutine(InitializeCoroutine());
   }

   /// <summary>
   /// The label's own text is the format string, and the game-center name goes into its
   /// placeholder. Rows are then cloned one per frame, named "record 000" to "record 099" and
   /// numbered 1 to 100.
   /// </summary>
   private IEnumerator InitializeCoroutine()
   {
      _infoLabel.text = string.Format(_infoLabel.text, KMGameCenterManager.instance.GameCenterName());
      
      for (int i = 0; i != 100; ++i)
      {
         GameObject newRecordViewGO = NGUITools.AddChild(_recordsGrid.gameObject, _recordViewPrototype.gameObject.gameObject);
         newRecordViewGO.name = "record " + i.ToString("000");
         
         KMLeaderboardRecordView newView = newRecordViewGO.GetComponent<KMLeaderboardRecordView>();
         newView.SetPosition(i+1);
         _recordViews.Add(newView);

         yield return null;
      }
      
      // The prototype is destroyed only after every clone exists, so it never shows as an extra
      // row.
      Destroy(_recordViewPrototype.gameObject);
      
      _recordsGrid.Reposition();

      // Unity stops this coroutine when the object goes inactive, but the rest of this step still
      // runs, including NotifyFinishedInitializing.
      yield return new WaitForSeconds(1.0f);

      gameObject.SetActive(false);

      NotifyFinishedInitializing();
   }


   /// <summary>
   /// Reading is requested and Logout is shown only if already connected. UpdatePanelsVisibility
   /// then picks between the login view and the score views.
   /// </summary>
   public override void runInTween()
   {
      base.runInTween();

      _recordsGrid.Reposition();
      _scrollView.ResetPosition();
      
      bool isConnected = (KMGameCenterManager.instance.connectionStatus == KMAbstractGameCenter.ConnectionStatus.CONNECTED);
      if (isConnected)
         KMGameCenterManager.instance.EnableLeaderBoardReading(true);

      KMUpsightManager.instance.LeaderboardPlaceholder();
      
      NGUITools.SetActive(KMButtonsPanel.instance.gameObject, true);
      KMButtonsPanel.instance.ShowWidget(KMButtonsPanel.Widget.BACK, _mainPanel.depth);
      KMButtonsPanel.instance.ShowWidget(KMButtonsPanel.Widget.COINS, _mainPanel.depth);
      if (isConnected)
         KMButtonsPanel.instance.ShowWidget(KMButtonsPanel.Widget.LOGOUT, _mainPanel.depth);
      
      UpdatePanelsVisibility();

      VservPluginDemo.instance.ShowLeaderboardAdv();
   }

   public override void runOutTween(KMTweenedPanel nextPanel)
   {
      KMGameCenterManager.instance.EnableLeaderBoardReading(false);
      
      base.runOutTween(nextPanel);
      KMButtonsPanel.instance.HideWidget(KMButtonsPanel.Widget.BACK);
      KMButtonsPanel.instance.HideWidget(KMButtonsPanel.Widget.COINS);
      KMButtonsPanel.instance.HideWidget(KMButtonsPanel.Widget.LOGOUT);
   }
   
   public void ScrollUp()
   {
      _scrollView.Scroll(5000.0f);
   }
   
   public void ScrollDown()
   {
      _scrollView.Scroll(-5000.0f);
   }


   /// <summary>
   /// Reading and the Logout widget are touched only when this panel is current. The view swap is
   /// always refreshed, so the panel is right the next time it opens.
   /// </summary>
   private void handler_KMGameCenterManager_Connected()
   {
      if (KMPanelController.instance.actualPanel == this)
      {
         KMGameCenterManager.instance.EnableLeaderBoardReading(true);
         KMButtonsPanel.instance.ShowWidget(KMButtonsPanel.Widget.LOGOUT, _mainPanel.depth);
      }
      
      UpdatePanelsVisibility();
   }
   
   private void handler_KMGameCenterManager_Disconnected()
   {
      if (KMPanelController.instance.actualPanel == this)
      {
         KMGameCenterManager.instance.EnableLeaderBoardReading(false);
         KMButtonsPanel.instance.HideWidget(KMButtonsPanel.Widget.LOGOUT);
      }
      
      UpdatePanelsVisibility();
   }

   /// <summary>
   /// Exactly one side is visible: the login panel when not connected, the scores and leaderboard
   /// panels when connected.
   /// </summary>
   private void UpdatePanelsVisibility()
   {
      bool isConnected = (KMGameCenterManager.instance.connectionStatus == KMAbstractGameCenter.ConnectionStatus.CONNECTED);
      _loginPanel.enabled = !isConnected;
      _loginPanel.gameObject.SetActive(!isConnected);
      
      _scoresPanel.enabled = isConnected;
      _scoresPanel.gameObject.SetActive(isConnected);
      _leaderboardPanel.enabled = isConnected;
      _leaderboardPanel.gameObject.SetActive(isConnected);
   }

   protected override void OnFullyHidden()
   {
      base.OnFullyHidden();

      NGUITools.SetActive(KMButtonsPanel.instance.gameObject, false);
   }
}
