/*
 * Sits between the game and a store manager. Start swaps the base manager for the Android one,
 * subscribes to its events and hands it products built from the _products entries. On a purchase,
 * each matching consumable entry with coins pays them to the player and saves, and then the bought
 * event reaches listeners. A cancel shows an Android message. The public methods forward to
 * whichever manager is current, so before Start runs they answer from the base manager.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The game's store: hands the scene's products to the Android store manager at Start, pays out
/// bought coin packs and shows a canceled purchase to the player.
/// </summary>
public class KMIAPManager : MonoBehaviour
{
    /// <summary>
    /// One row per store product. _coins is paid only when the store reports the product as
    /// consumable and the value is above zero.
    /// </summary>
    [System.Serializable]
    public class ProductEntry
    {
        public string _id;
        public string _effect;
        public bool _isConsumable;
        public int _coins;
    }

    public delegate void KMIAPManager_shopPrepared();
    public event KMIAPManager_shopPrepared event_KMIAPManager_shopPrepared;

    public delegate void KMIAPManager_ProductBought(KMIAPProduct product);
    public event KMIAPManager_ProductBought event_KMIAPManager_ProductBought;

    /// <summary>
    /// Starts empty rather than null, so the loops in Start and the bought handler run zero times
    /// when nothing is set.
    /// </summary>
    public ProductEntry[] _products = new ProductEntry[0];

    private static KMIAPManager _instance;
    // Until Start replaces it, the base manager answers: no products, nothing owned, not connected.
    private KMAbstractIAPManager _iapManager = new KMAbstractIAPManager();

    /// <summary>
    /// Finds the scene's manager or creates a GameObject that carries one, and caches it for later
    /// calls.
    /// </summary>
    public static KMIAPManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<KMIAPManager>();
                if (_instance == null)
                {
                    _instance = new GameObject(typeof(KMIAPManager).ToString()).AddComponent<KMIAPManager>();
                }
            }
            return _instance;
        }
    }

    /// <summary>
    /// Does not search or create. It is null until Awake or instance has set it, so callers can
    /// test for a manager without making one.
    /// </summary>
    public static KMIAPManager existingInstance
    {
        get
        {
            return _instance;
        }
    }

    public bool isConnected
    {
        get
        {
            return _iapManager.IsConnected();
        }
    }

    #region MonoBehaviour
    void Awake()
    {
        _instance = this;
    }

    /// <summary>
    /// In Start, so KMGameCenterManager exists when the store manager subscribes to it.
    /// </summary>
    void Start()
    {
        // Nothing was subscribed to the base manager, so replacing it needs no unsubscribing.
        _iapManager = new KMAndroidIAPManager();
        _iapManager.event_KMAbstractIAPManager_shopPrepared += handler_KMAbstractIAPManager_shopPrepared;
        _iapManager.event_KMAbstractIAPManager_productBought += handler_KMAbstractIAPManager_productBought;
        _iapManager.event_KMAbstractIAPManager_PurchaseCanceled += handler_KMAbstractIAPManager_PurchaseCanceled;
        // Products are built in _products order from id, effect and consumable flag. _coins stays
        // here and is read again in the bought handler.
        List<KMIAPProduct> products = new List<KMIAPProduct>();
        foreach (ProductEntry entry in _products)
        {
            products.Add(new KMIAPProduct(entry._id, entry._effect, entry._isConsumable));
        }
        _iapManager.InitializeShop(products);
    }

    void OnDestroy()
    {
        _iapManager.OnDestroy();
    }
    #endregion

    #region Public
    public List<KMIAPProduct> AvailableProducts()
    {
        return _iapManager.availableProducts;
    }

    public HashSet<string> OwnedProducts()
    {
        return _iapManager.ownedProducts;
    }

    public void buy(string productID)
    {
        _iapManager.Buy(productID);
    }

    public void ClearPurchases()
    {
        _iapManager.ClearPurchases();
    }
    #endregion

    #region Handlers
    void handler_KMAbstractIAPManager_shopPrepared()
    {
        if (event_KMIAPManager_shopPrepared != null)
        {
            event_KMIAPManager_shopPrepared();
        }
    }

    void handler_KMAbstractIAPManager_productBought(KMIAPProduct product)
    {
        // Each entry is checked, so two entries with the same id would both pay. For example, a
        // consumable purchase matching an entry with _coins 500 runs AddCoins(500) and saves. A
        // non-consumable product pays nothing.
        foreach (ProductEntry entry in _products)
        {
            if (entry._id == product._id && product._isConsumable && entry._coins > 0)
            {
                KMPlayer.instance.AddCoins(entry._coins);
                GameController.instance.playerSerializer.Save();
            }
        }
        // Listeners hear of the purchase only after any coins are added and saved.
        if (event_KMIAPManager_ProductBought != null)
        {
            event_KMIAPManager_ProductBought(product);
        }
    }

    void handler_KMAbstractIAPManager_PurchaseCanceled()
    {
        AndroidMessage.Create("Purchase canceled", "The purchase was not completed, nothing was charged.");
    }
    #endregion
}
