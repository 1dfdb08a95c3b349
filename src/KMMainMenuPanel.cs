/*
 * Main menu panel that fades its black cover out, starts idle animations and may pop a rate-us
 * window when shown. The window opens and closes through a tweener whose finish callback, named by
 * string, re-enables input that was blocked for the tween. Rating opens the rating site and
 * records game_rated in the player's unlocks.
 */
using UnityEngine;
using System.Collections;

public class KMMainMenuPanel : KMTweenedPanel
{
   private const string GameRatedID = "game_rated";
   
   public UIWidget _blackPage;
   public KMGameplayTweenedPanel _gameplayPanel;
   public KMIdleAnimationPlayer _idleAnimationPlayer;
   public UIPanel _rateUsPanel;
   public UITweener _rateUsTweener;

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

      _blackPage.gameObject.SetActive(true);
      TweenAlpha.Begin(_blackPage.gameObject, 1.0f, 0.0f);
      
      _idleAnimationPlayer.PlayIdleAnimations();

      // The prompt needs a connected game center, no game_rated unlock and at least 5 played
      // games. Resetting the count to 0 means it returns only after five more games while the game
      // stays unrated.
      if (KMGameCenterManager.instance.connectionStatus == KMAbstractGameCenter.ConnectionStatus.CONNECTED
          && !KMPlayer.instance.IsUnlocked(GameRatedID) && _gameplayPanel.playedGamesCount >= 5)
      {
         ShowRateUsWindow();
         _gameplayPanel.playedGamesCount = 0;
      }
   }



   private void ShowRateUsWindow()
   {
      KMPanelController.instance.disableInput();
      _rateUsPanel.gameObject.SetActive(true);
      
      _rateUsTweener.PlayForward();
      _rateUsTweener.eventReceiver = gameObject;
      _rateUsTweener.callWhenFinished = "on_RateUsWindowShown";
   }
   
   private void on_RateUsWindowShown()
   {
      KMPanelController.instance.enableInput();
   }
   
   public void RateUs()
   {
      KMGameCenterManager.instance.OpenRateGameWebsite();
      KMPlayer.instance.Unlock(GameRatedID);
      HideRateUsWindow();
   }

   public void HideRateUsWindow()
   {
      KMPanelController.instance.disableInput();
      _rateUsTweener.PlayReverse();
      _rateUsTweener.eventReceiver = gameObject;
      _rateUsTweener.callWhenFinished = "on_RateUsWindowHidden";
   }
   
   private void on_RateUsWindowHidden()
   {
      KMPanelController.instance.enableInput();
      _rateUsPanel.gameObject.SetActive(false);
   }
}
