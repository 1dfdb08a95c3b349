/*
 * Keeps a coins label in step with KMPlayer and switches sub-panels from toggles. The label is set
 * on Awake and again on every coin-count change until destroyed.
 */
using UnityEngine;

public class KMShopTweenedPanel : MonoBehaviour
{
   public UILabel _coinsLabel;

   // Categories
   public UIToggle _upgradesToggle;
   public UIPanel _upgradesPanel;
   public UIToggle _powerUpsToggle;
   public UIPanel _powerUpsPanel;
   public UIToggle _costumesToggle;
   public UIPanel _costumesPanel;

   // Hook and reel
   public UIToggle _hookToggle;
   public UIPanel _hookPanel;
   public UIToggle _reelToggle;
   public UIPanel _reelPanel;

   void Awake()
   {
      _coinsLabel.text = KMPlayer.instance.coinsCount.ToString();
      KMPlayer.instance.event_KMPlayer_CoinsCountChanged += handler_KMPlayer_CoinsCountChanged;
   }
   
   void OnDestroy()
   {
      if (KMPlayer.existingInstance != null)
         KMPlayer.instance.event_KMPlayer_CoinsCountChanged -= handler_KMPlayer_CoinsCountChanged;
   }

   private void handler_KMPlayer_CoinsCountChanged()
   {
      _coinsLabel.text = KMPlayer.instance.coinsCount.ToString();
   }

   /// <summary>
   /// Each panel's active state copies its toggle's value, so whichever toggles are on decide which
   /// panels show. UpgradeChanged does the same for hook and reel.
   /// </summary>
   public void CategoryChanged()
   {
      _upgradesPanel.gameObject.SetActive(_upgradesToggle.value);
      _powerUpsPanel.gameObject.SetActive(_powerUpsToggle.value);
      _costumesPanel.gameObject.SetActive(_costumesToggle.value);
   }

   public void UpgradeChanged()
   {
      _hookPanel.gameObject.SetActive(_hookToggle.value);
      _reelPanel.gameObject.SetActive(_reelToggle.value);
   }
}
