/*
 * One shop row bound to a product id. SetProductData fills the name, description and price.
 * UpdateProductAvailability shows either an owned marker or the price and buy button. The row
 * refreshes on Start, whenever the shop is prepared, and when its own product is bought.
 */
using UnityEngine;

public class KMIAPProductView : MonoBehaviour
{
    public UILabel[] _nameLabels;
    public UILabel _descriptionLabel;

    public GameObject _priceGO;
    public GameObject _buyGO;
    public GameObject _ownedGO;

    /// <summary>
    /// This is the default id until SetProductData sets the real one; while no available product
    /// has this id, the row shows as not bought.
    /// </summary>
    string _productID = "_test";

    void Awake()
    {
        KMIAPManager.instance.event_KMIAPManager_shopPrepared += handler_KMIAPManager_shopPrepared;
        KMIAPManager.instance.event_KMIAPManager_ProductBought += handler_KMIAPManager_ProductBought;
    }

    void OnDestroy()
    {
        if (KMIAPManager.existingInstance != null)
        {
            KMIAPManager.instance.event_KMIAPManager_shopPrepared -= handler_KMIAPManager_shopPrepared;
            KMIAPManager.instance.event_KMIAPManager_ProductBought -= handler_KMIAPManager_ProductBought;
        }
    }

    void Start()
    {
        UpdateProductAvailability();
    }

    /// <summary>
    /// A product absent from the available list counts as not bought. A consumable product is never
    /// marked owned, so it always stays buyable.
    /// </summary>
    void UpdateProductAvailability()
    {
        bool isBought = false;
        foreach (var item in KMIAPManager.instance.AvailableProducts())
        {
            if (item._id == _productID)
            {
                if (item._isConsumable)
                {
                    isBought = false;
                }
                else
                {
                    isBought = KMIAPManager.instance.OwnedProducts().Contains(_productID);
                }
            }
        }
        _ownedGO.SetActive(isBought);
        _priceGO.SetActive(!isBought);
        _buyGO.SetActive(!isBought);
    }

    void handler_KMIAPManager_shopPrepared()
    {
        UpdateProductAvailability();
    }

    void handler_KMIAPManager_ProductBought(KMIAPProduct product)
    {
        if (product._id == _productID)
        {
            UpdateProductAvailability();
        }
    }

    public void SetProductData(KMIAPProduct product)
    {
        _productID = product._id;
        foreach (var nameLabel in _nameLabels)
        {
            nameLabel.text = product._name;
        }
        // The product description is a format string whose {0} is replaced by the price text.
        _descriptionLabel.text = string.Format(product._description, product._price);
        _priceGO.GetComponent<UILabel>().text = product._price;

        UpdateProductAvailability();
    }

    public void BuyProduct()
    {
        Debug.Log("buy");
        // Only a request is sent here; the row updates when the manager raises its ProductBought
        // event.
        KMIAPManager.instance.buy(_productID);
    }
}
