/*
 * Rebuilds the shop list whenever the purchase manager reports the shop prepared: one cloned row
 * per available product, under a grid inside a scroll view. A purchase opens a confirmation popup.
 * Each popup tween raises the input-blocker count before it starts and lowers it in its finish
 * callback, so input is blocked while the popup animates. The two event subscriptions made on wake
 * are removed on destroy if the manager still exists.
 */
using UnityEngine;
using System.Collections.Generic;

public class KMIAPProductsPanel : MonoBehaviour
{
    public KMIAPProductView _iapProductPrototype;
    public UIScrollView _scrollView;
    public UIGrid _grid;
    public UILabel _problemWithShopLabel;

    public UITweener _confirmationTweener;
    public UIPanel _confirmationPanel;
    public UILabel _confirmationLabel;

    /// <summary>
    /// These rows are owned by this panel, and they are destroyed on rebuild or by ClearIAPItems.
    /// </summary>
    List<KMIAPProductView> _iapProductViews = new List<KMIAPProductView>();
    void Awake()
    {
        KMIAPManager.instance.event_KMIAPManager_shopPrepared += handler_KMIAPManager_shopPrepared;
        KMIAPManager.instance.event_KMIAPManager_ProductBought += handler_KMIAPManager_ProductBought;
        // The confirmation popup starts in its hidden pose.
        _confirmationTweener.ResetToBeginning();
    }
    void OnDestroy()
    {
        if (KMIAPManager.existingInstance != null)
        {
            KMIAPManager.instance.event_KMIAPManager_shopPrepared -= handler_KMIAPManager_shopPrepared;
            KMIAPManager.instance.event_KMIAPManager_ProductBought -= handler_KMIAPManager_ProductBought;
        }
    }

    public void ClearIAPItems()
    {
        foreach (var item in _iapProductViews)
        {
            Destroy(item.gameObject);
        }
        _iapProductViews.Clear();
    }

    void handler_KMIAPManager_shopPrepared()
    {
        // delete existing views
        foreach (var item in _iapProductViews)
        {
            Destroy(item.gameObject);
        }
        _iapProductViews.Clear();

        _problemWithShopLabel.enabled = false;
        // The template is activated so its clones are created active. It is deactivated after
        // cloning so the template itself never shows in the grid.
        _iapProductPrototype.gameObject.SetActive(true);

        var availableProducts = KMIAPManager.instance.AvailableProducts();
        foreach (var product in availableProducts)
        {
            var instance = NGUITools.AddChild(_grid.gameObject, _iapProductPrototype.gameObject);
            var IAPPrototype = instance.GetComponent<KMIAPProductView>();
            IAPPrototype.SetProductData(product);
            _iapProductViews.Add(IAPPrototype);
        }
        _iapProductPrototype.gameObject.SetActive(false);
        // The grid is flagged to reposition rather than repositioned now. The scroll view is reset
        // shortly afterwards through Invoke, after the grid has laid out the new rows.
        _grid.repositionNow = true;

        Invoke("UpdateProducts", 0.01f);
    }

    void UpdateProducts()
    {
        _scrollView.ResetPosition();
    }

    void handler_KMIAPManager_ProductBought(KMIAPProduct product)
    {
        // This raised count is lowered in ConfirmationAppeared once the popup has fully appeared.
        KMUserInputBlocker.instance.IncreaseDisablers();
        // The product's effect text follows the fixed success message.
        _confirmationLabel.text = "Successful purchase! " + product._effect;
        _confirmationPanel.gameObject.SetActive(true);
        _confirmationTweener.PlayForward();
        _confirmationTweener.callWhenFinished = "ConfirmationAppeared";
        _confirmationTweener.eventReceiver = gameObject;
    }

    void ConfirmationAppeared()
    {
        KMUserInputBlocker.instance.DecreaseDisablers();
    }

    public void HideConfirmationWindow()
    {
        // This raised count is lowered in ConfirmationHidden, which also deactivates the popup
        // after the slide-out.
        KMUserInputBlocker.instance.IncreaseDisablers();
        _confirmationTweener.PlayReverse();
        _confirmationTweener.callWhenFinished = "ConfirmationHidden";
        _confirmationTweener.eventReceiver = gameObject;
    }

    void ConfirmationHidden()
    {
        KMUserInputBlocker.instance.DecreaseDisablers();
        _confirmationPanel.gameObject.SetActive(false);
    }
}
