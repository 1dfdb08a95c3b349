/*
 * Draws one shop entry for the power-up named by powerupID, and buys or upgrades it. Setting
 * powerupID redraws the entry, and player events for power-ups, coins or a full data change redraw
 * it again once an ID is set. UpdatePowerupData reads the prefab from KMPowerupManager and the
 * owned level from KMPlayer to pick the buy/upgrade/maxed state, level pips, name, description,
 * price and icon. BuyPowerup uses the same price rule to either upgrade or open the buy-more
 * window.
 */
using UnityEngine;

public class KMPowerupShopItem : MonoBehaviour
{
   public UILabel[] _nameLabels;
   public UILabel _priceLabel;
   public UILabel _descriptionLabel;
   public UILabel _buyLabel;
   public UILabel _maxedLabel;
   
   public UISprite _levelGrid5Sprite;
   public UISprite[] _level5Sprites;
   public UISprite _levelGrid3Sprite;   
   public UISprite[] _level3Sprites;
   public UISprite _levelGrid2Sprite;
   public UISprite[] _level2Sprites;
   
   public UISprite _powerupSprite;
   public UISprite _buySprite;
   public UISprite _coinSprite;

   public UIPanel _buyMorePanel;
   public UITweener _buyMoreTweener;

   private string _powerupID;
   /// <summary>
   /// Write-only, and each assignment redraws the entry at once, so KMPlayer and KMPowerupManager
   /// must be ready by then.
   /// </summary>
   public string powerupID
   {
      set
      {
         _powerupID = value;

         UpdatePowerupData();
      }
   }

   /// <summary>
   /// All level grids and pips start hidden; UpdatePowerupData turns on only the set matching the
   /// power-up's max level.
   /// </summary>
   void Awake()
   {
      KMPlayer.instance.event_KMPlayer_PowerupsChanged += handler_KMPlayer_PowerupsChanged;
      KMPlayer.instance.event_KMPlayer_CoinsCountChanged += handler_KMPlayer_CoinsCountChanged;
      KMPlayer.instance.event_KMPlayer_AllDataChanged += handler_KMPlayer_AllDataChanged;
      
      _levelGrid5Sprite.enabled = false;
      _levelGrid3Sprite.enabled = false;
      _levelGrid2Sprite.enabled = false;
      foreach (UISprite sprite in _level5Sprites)
      {
         sprite.enabled = false;
      }
      foreach (UISprite sprite in _level3Sprites)
      {
         sprite.enabled = false;
      }
      foreach (UISprite sprite in _level2Sprites)
      {
         sprite.enabled = false;
      }
   }

   void OnDestroy()
   {
      if (KMPlayer.existingInstance != null)
      {
         KMPlayer.instance.event_KMPlayer_PowerupsChanged -= handler_KMPlayer_PowerupsChanged;
         KMPlayer.instance.event_KMPlayer_CoinsCountChanged -= handler_KMPlayer_CoinsCountChanged;
         KMPlayer.instance.event_KMPlayer_AllDataChanged -= handler_KMPlayer_AllDataChanged;
      }
   }

   private void UpdatePowerupData()
   {
      KMPowerup pf = KMPowerupManager.instance.powerupPF(_powerupID);
      KMPowerup.Level level = KMPowerup.Level.BASIC;
      KMPowerup.Level shownLevel = KMPowerup.Level.BASIC;

      UISprite[] levelSprites = null;
      UISprite levelGridSprite = null;
      // Max levels other than UPGRADE2, UPGRADE3 and UPGRADE5 leave both null, and the pip code
      // below then skips the grid entirely.
      if (pf._maxLevel == KMPowerup.Level.UPGRADE2)
      {
         levelSprites = _level2Sprites;
         levelGridSprite = _levelGrid2Sprite;
      }
      else if (pf._maxLevel == KMPowerup.Level.UPGRADE3)
      {
         levelSprites = _level3Sprites;
         levelGridSprite = _levelGrid3Sprite;
      }
      else if (pf._maxLevel == KMPowerup.Level.UPGRADE5)
      {
         levelSprites = _level5Sprites;
         levelGridSprite = _levelGrid5Sprite;
      }
      
      if (KMPlayer.instance.HasPowerup(_powerupID))
      {
         if (KMPlayer.instance.PowerupLevel(_powerupID) == pf._maxLevel)
         {
            _buySprite.gameObject.SetActive(false);
            _maxedLabel.gameObject.SetActive(true);
            _coinSprite.gameObject.SetActive(false);
         }
         else
         {
            _buySprite.gameObject.SetActive(true);
            _maxedLabel.gameObject.SetActive(false);
            _buyLabel.text = "UPGRADE";
         }
      }
      else
      {
         _buySprite.gameObject.SetActive(true);
         _maxedLabel.gameObject.SetActive(false);
         _buyLabel.text = "BUY";
      }

      // A power-up that is not owned keeps both at BASIC. With _showNextLevelInShop, the name,
      // description and icon preview one level above the owned one, capped at the max level. The
      // pips still show the owned level.
      if (KMPlayer.instance.HasPowerup(_powerupID))
      {
         level = KMPlayer.instance.PowerupLevel(_powerupID);
         shownLevel = KMPlayer.instance.PowerupLevel(_powerupID);
         if (pf._showNextLevelInShop)
         {
            shownLevel = (KMPowerup.Level)System.Math.Min((int)KMPlayer.instance.PowerupLevel(_powerupID) + 1, (int)pf._maxLevel);
         }
      }
      if (KMPlayer.instance.HasPowerup(_powerupID) &&
           (pf._maxLevel == KMPowerup.Level.UPGRADE2 || pf._maxLevel == KMPowerup.Level.UPGRADE3 || pf._maxLevel == KMPowerup.Level.UPGRADE5))
      {
         levelGridSprite.enabled = true;
         // Pip i is lit when the owned level's numeric value exceeds i, so a level with value 2
         // lights pips 0 and 1. The loop runs _names.Length-1 times, so the pip array needs at
         // least that many entries.
         for (int i = 0; i != pf._names.Length-1; ++i)
         {
            levelSprites[i].enabled = ((int)level > i);
         }
      }
      else
      {
         if (levelGridSprite != null)
         {
            levelGridSprite.enabled = false;
            foreach (UISprite levelSprite in levelSprites)
            {
               levelSprite.enabled = false;
            }
         }
      }

      foreach (UILabel nameLabel in _nameLabels)
      {
         nameLabel.text = pf._names[(int)shownLevel];
         nameLabel.MakePixelPerfect();
      }
      _descriptionLabel.text = pf._descriptions[(int)shownLevel];
      
      if (KMPlayer.instance.HasPowerup(_powerupID) && KMPlayer.instance.PowerupLevel(_powerupID) == pf._maxLevel)
      {
         // A maxed power-up shows no price and its buy button stops taking clicks until a reset
         // or load redraws it as not maxed.
         _priceLabel.text = string.Empty;
         _buySprite.collider.enabled = false;
      }
      else
      {
         // Not owned costs _prices[0]; owned costs the entry one past the owned level's value, so
         // a level with value 1 costs _prices[2].
         int price = pf._prices[0];
         if (KMPlayer.instance.HasPowerup(_powerupID))
         {
            price = pf._prices[(int)KMPlayer.instance.PowerupLevel(_powerupID)+1];
         }
         _priceLabel.text = price.ToString();
         _buySprite.collider.enabled = true;
         _coinSprite.gameObject.SetActive(true);
      }

      // Only sprites on the prefab in the same atlas as the icon are used. After MakePixelPerfect
      // the icon shrinks back to at most its previous height, keeping its aspect. For example, old
      // height 100 and a native 200x150 give ratio 1.33, height 100 and width 133.
      UISprite[] sprites = pf.GetComponents<UISprite> ();
      foreach (UISprite sprite in sprites)
      {
         if (sprite.atlas == _powerupSprite.atlas)
         {
            int oldHeight = _powerupSprite.height;
            if (pf._spriteNames.Length > 0)
            {
               _powerupSprite.spriteName = pf._spriteNames[(int)shownLevel];
            }
            else
            {
               _powerupSprite.spriteName = sprite.spriteName;
            }
            _powerupSprite.MakePixelPerfect();
            float ratio = (float)_powerupSprite.width / (float)_powerupSprite.height;
            _powerupSprite.height = Mathf.Min(_powerupSprite.height, oldHeight);
            _powerupSprite.width = (int)(_powerupSprite.height*ratio);
         }
      }
   }
   
   public void BuyPowerup()
   {
      KMPowerup pf = KMPowerupManager.instance.powerupPF(_powerupID);
      
      int price = pf._prices[0];
      if (KMPlayer.instance.HasPowerup(_powerupID))
      {
         price = pf._prices[(int)KMPlayer.instance.PowerupLevel(_powerupID)+1];
      }
      // Without enough coins, input stays blocked until the buy-more window finishes tweening in
      // and ShowBuyMoreWindow runs.
      if (KMPlayer.instance.coinsCount >= price)
      {
         KMPlayer.instance.UpgradePowerUp(_powerupID);
         KMSoundFXPlayer.instance.PlaySpendingSound();
      }
      else
      {
         KMPanelController.instance.disableInput();
         _buyMorePanel.gameObject.SetActive(true);
         
         _buyMoreTweener.PlayForward();
         _buyMoreTweener.eventReceiver = gameObject;
         _buyMoreTweener.callWhenFinished = "ShowBuyMoreWindow";
         KMSoundFXPlayer.instance.ButtonClicked();
      }
   }
   
   /// <summary>
   /// Called by name as the tween's finish callback. Clearing the receiver and callback stops later
   /// plays of this tweener from calling back here.
   /// </summary>
   private void ShowBuyMoreWindow()
   {
      KMPanelController.instance.enableInput();
      _buyMoreTweener.eventReceiver = null;
      _buyMoreTweener.callWhenFinished = null;
   }
   
   /// <summary>
   /// Events can reach the prototype item, which never gets an ID; the null check skips redraws
   /// until powerupID is set.
   /// </summary>
   private void handler_KMPlayer_PowerupsChanged()
   {
      if (_powerupID != null)
         UpdatePowerupData();
   }
   
   private void handler_KMPlayer_CoinsCountChanged()
   {
      if (_powerupID != null)
         UpdatePowerupData();
   }
   
   private void handler_KMPlayer_AllDataChanged()
   {
      if (_powerupID != null)
         UpdatePowerupData();
   }
}
