/*
 * Shop panel that builds one KMPowerupShopItem per power-up prefab in KMPowerupManager during
 * setup, then hides. Each showing repositions the grid, resets scrolling, fades the black page to
 * 0.66 alpha and resets the buy-more window to hidden. It also shows Get Coins, Back and Coins on
 * the shared button bar. HideBuyMoreWindow blocks input while the window tweens out, and its named
 * finish callback restores input and deactivates the window.
 */
using UnityEngine;
using System.Collections;

public class KMShopPanel : KMTweenedPanel
{
   public UIScrollView _scrollView;
   public UIGrid _grid;
   public KMPowerupShopItem _powerupItemPrototype;
   public UIWidget _blackPage;
   
   public UIPanel _buyMorePanel;
   public UITweener _buyMoreTweener;

   public override void Initialize()
   {
      base.Initialize();

      gameObject.SetActive(true);

      StartCoroutine(InitializeCoroutine());
   }
   
   /// <summary>
   /// One item is built per frame, named after the prefab's _orderInShop value and given its
   /// power-up ID, which draws it at once. The prototype is destroyed only after every clone
   /// exists, and the final wait here is half a second.
   /// </summary>
   private IEnumerator InitializeCoroutine()
   {
      for (int i = 0; i != KMPowerupManager.instance._powerupPFs.Length; ++i)
      {
         KMPowerup powerupPF = KMPowerupManager.instance._powerupPFs[i];
         
         GameObject itemGO = NGUITools.AddChild(_grid.gameObject, _powerupItemPrototype.gameObject);
         itemGO.name = powerupPF._orderInShop.ToString();

         KMPowerupShopItem powerupShopItem = itemGO.GetComponent<KMPowerupShopItem>();
         powerupShopItem.powerupID = powerupPF._id;
   
         yield return null;
      }

      Destroy(_powerupItemPrototype.gameObject);
      
      _grid.Reposition();

      yield return new WaitForSeconds(0.5f);

      gameObject.SetActive(false);
      
      NotifyFinishedInitializing();
   }


   public override void runInTween()
   {
      base.runInTween();

      _grid.Reposition();
      _scrollView.ResetPosition();

      TweenAlpha.Begin(_blackPage.gameObject, 1.0f, 0.66f);

      KMUpsightManager.instance.StorePlaceholder();
      
      // Rewinding the tweener and deactivating the window means an open buy-more window never
      // carries over into the next visit.
      _buyMoreTweener.ResetToBeginning();
      _buyMorePanel.gameObject.SetActive(false);
      
      NGUITools.SetActive(KMButtonsPanel.instance.gameObject, true);
      KMButtonsPanel.instance.ShowWidget(KMButtonsPanel.Widget.GET_COINS, _mainPanel.depth);
      KMButtonsPanel.instance.ShowWidget(KMButtonsPanel.Widget.BACK, _mainPanel.depth);
      KMButtonsPanel.instance.ShowWidget(KMButtonsPanel.Widget.COINS, _mainPanel.depth);
   }
   
   public override void runOutTween(KMTweenedPanel nextPanel)
   {
      base.runOutTween(nextPanel);

      KMButtonsPanel.instance.HideWidget(KMButtonsPanel.Widget.GET_COINS);
      KMButtonsPanel.instance.HideWidget(KMButtonsPanel.Widget.BACK);
      KMButtonsPanel.instance.HideWidget(KMButtonsPanel.Widget.COINS);
   }

   protected override void OnFullyHidden()
   {
      base.OnFullyHidden();

      NGUITools.SetActive(KMButtonsPanel.instance.gameObject, false);
   }
   
   public void HideBuyMoreWindow()
   {
      KMPanelController.instance.disableInput();

      _buyMoreTweener.PlayReverse();
      _buyMoreTweener.eventReceiver = gameObject;
      _buyMoreTweener.callWhenFinished = "HandleHidingBuyMoreWindow";
   }
   
   private void HandleHidingBuyMoreWindow()
   {
      KMPanelController.instance.enableInput();
      _buyMorePanel.gameObject.SetActive(false);
   }
}
