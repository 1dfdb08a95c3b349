// Stand-in for the Android native plug-in's Google Play billing: AndroidInAppPurchaseManager and its
// result and template classes. Purchases come back unpaid unless a test calls SetPaysForTest(true).
using System.Collections.Generic;
using UnityEngine;

public class GooglePurchaseTemplate
{
    public string SKU;
}

public class GoogleProductTemplate
{
    public string SKU;
    public string title;
    public string description;
    public string price;
}

public class BillingResult
{
    public bool isSuccess;
    public string message;
    public GooglePurchaseTemplate purchase;

    public BillingResult(bool isSuccess, string message, GooglePurchaseTemplate purchase = null)
    {
        this.isSuccess = isSuccess;
        this.message = message;
        this.purchase = purchase;
    }
}

[System.Serializable]
public class AndroidInventory
{
    public List<GooglePurchaseTemplate> purchases = new List<GooglePurchaseTemplate>();
    public List<GoogleProductTemplate> products = new List<GoogleProductTemplate>();
}

public class AndroidInAppPurchaseManager : SA_Singleton<AndroidInAppPurchaseManager>
{
    public AndroidInventory inventory = new AndroidInventory();
    [SerializeField] private List<string> _skus = new List<string>();
    [SerializeField] private bool _isConnected;
    [SerializeField] private bool _paysForTest;

    public bool IsConnectd
    {
        get { return _isConnected; }
    }

    public void SetPaysForTest(bool pays)
    {
        _paysForTest = pays;
    }

    public void addProduct(string sku)
    {
        if (!_skus.Contains(sku))
            _skus.Add(sku);
    }

    /// <summary>
    /// The key is ignored and setup reports success at once without any billing service, so the
    /// setup event fires inside this call.
    /// </summary>
    public void loadStore(string base64Key)
    {
        _isConnected = true;
        Engine.Record("store: connected");
        dispatch("on_billing_setup_finished", new BillingResult(true, "Setup successful."));
    }

    /// <summary>
    /// Product details are made up from each added SKU instead of coming from the store, e.g. the
    /// third SKU added gets price "$2.99".
    /// </summary>
    public void retrieveProducDetails()
    {
        inventory.products.Clear();
        for (int i = 0; i < _skus.Count; i++)
        {
            GoogleProductTemplate product = new GoogleProductTemplate();
            product.SKU = _skus[i];
            product.title = _skus[i] + " (KM Bathtub)";
            product.description = _skus[i] + " for {0}";
            product.price = "$" + i + ".99";
            inventory.products.Add(product);
        }
        Engine.Record("store: " + _skus.Count + " products");
        dispatch("on_retrieve_produc_finished", new BillingResult(true, "Inventory refresh done."));
    }

    public void purchase(string sku)
    {
        if (!_paysForTest)
        {
            Engine.Record("store: purchase " + sku + " — not paid");
            dispatch("on_product_purchased", new BillingResult(false, "Purchase canceled: payment not completed"));
            return;
        }
        GooglePurchaseTemplate bought = new GooglePurchaseTemplate();
        bought.SKU = sku;
        inventory.purchases.Add(bought);
        Engine.Record("store: purchase " + sku + " — paid");
        dispatch("on_product_purchased", new BillingResult(true, "Purchase successful.", bought));
    }

    public void consume(string sku)
    {
        GooglePurchaseTemplate owned = inventory.purchases.Find(p => p.SKU == sku);
        if (owned == null)
        {
            dispatch("on_product_consumed", new BillingResult(false, "Item not owned: " + sku));
            return;
        }
        // A new list, so callers looping over the old one (as the consume-all loop does) go on.
        inventory.purchases = new List<GooglePurchaseTemplate>(inventory.purchases);
        inventory.purchases.Remove(owned);
        Engine.Record("store: consume " + sku);
        dispatch("on_product_consumed", new BillingResult(true, "Consumed.", owned));
    }
}

/// <summary>Native dialog: recorded instead of shown.</summary>
public static class AndroidMessage
{
    public static void Create(string title, string message)
    {
        Engine.Record("dialog: " + title + " " + message);
    }
}
