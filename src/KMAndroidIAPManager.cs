/*
 * Connects the base purchase manager to an Android billing plugin through event handlers. The
 * constructor subscribes to Game Center connect and disconnect and to four billing events. A Game
 * Center connect loads the store, a successful billing setup requests product details, and that
 * result fills _ownedProducts and _availableProducts and raises shop prepared. Consumable
 * purchases are consumed first and reported as bought only when the consume succeeds, while
 * non-consumables are recorded as owned and reported at once. InitializeShop must run before
 * product details return, since the matching loop reads _productsToBeChecked.
 */
using UnityEngine;
using System.Collections.Generic;

public class KMAndroidIAPManager : KMAbstractIAPManager
{

		//======================================================================================
		//																			CONSTRUCTOR
		//======================================================================================

		public
		KMAndroidIAPManager ()
		{
				//Subscribe to Game Center events
				KMGameCenterManager.instance.event_KMGameCenterManager_Connected += handler_KMGameCenterManager_Connected;
				// Every subscription made here is removed in OnDestroy; without that the
				// singletons would keep calling handlers on this object.
				KMGameCenterManager.instance.event_KMGameCenterManager_Disconnected += handler_KMGameCenterManager_Disconnected;
			
				//in-app purchase
				SA_Singleton<AndroidInAppPurchaseManager>.instance.addEventListener ("on_billing_setup_finished", handler_AndroidInAppPurchaseManager_OnBillingConnected);
				SA_Singleton<AndroidInAppPurchaseManager>.instance.addEventListener ("on_retrieve_produc_finished", handler_AndroidInAppPurchaseManager_OnRetriveProductsFinised);
				SA_Singleton<AndroidInAppPurchaseManager>.instance.addEventListener ("on_product_purchased", handler_AndroidInAppPurchaseManager_OnProductPurchased);
				SA_Singleton<AndroidInAppPurchaseManager>.instance.addEventListener ("on_product_consumed", handler_AndroidInAppPurchaseManager_OnProductConsumed);
		}

		//======================================================================================
		//																		   PUBLIC METHODS
		//======================================================================================

		//--------------------------------------
		//IAP
		//--------------------------------------

		//lifetime
		public override void
		OnDestroy ()
		{
				base.OnDestroy ();
		
				// Unsubscribing from Game Center runs only when existingInstance is not null.
				if (KMGameCenterManager.existingInstance != null) {
						KMGameCenterManager.instance.event_KMGameCenterManager_Connected -= handler_KMGameCenterManager_Connected;
						KMGameCenterManager.instance.event_KMGameCenterManager_Disconnected -= handler_KMGameCenterManager_Disconnected;
				}

				// Billing listeners are removed only while the billing singleton is not destroyed.
				if (!SA_Singleton<AndroidInAppPurchaseManager>.IsDestroyed) {
						SA_Singleton<AndroidInAppPurchaseManager>.instance.removeEventListener ("on_billing_setup_finished", handler_AndroidInAppPurchaseManager_OnBillingConnected);
						SA_Singleton<AndroidInAppPurchaseManager>.instance.removeEventListener ("on_retrieve_produc_finished", handler_AndroidInAppPurchaseManager_OnRetriveProductsFinised);
						SA_Singleton<AndroidInAppPurchaseManager>.instance.removeEventListener ("on_product_purchased", handler_AndroidInAppPurchaseManager_OnProductPurchased);
						SA_Singleton<AndroidInAppPurchaseManager>.instance.removeEventListener ("on_product_consumed", handler_AndroidInAppPurchaseManager_OnProductConsumed);
				}
		}

		//status
		public override bool
		IsConnected ()
		{
				return SA_Singleton<AndroidInAppPurchaseManager>.instance.IsConnectd;
		}

	
		//control
		public override void
		InitializeShop (List<KMIAPProduct> products)
		{
				base.InitializeShop (products);
				// Registers each configured ID with the plugin so the later details request covers
				// it.
				foreach (KMIAPProduct product in _productsToBeChecked) {
						//recreate the products list for Android plugin;
						SA_Singleton<AndroidInAppPurchaseManager>.instance.addProduct (product._id);
				}
		}

		public override void
		Buy (string productID)
		{
				base.Buy (productID);
				// The base call raises the start-buying event before the purchase request goes
				// out.
				SA_Singleton<AndroidInAppPurchaseManager>.instance.purchase (productID);
		}

	

		//======================================================================================
		//																		    EVENT HANDLERS
		//======================================================================================


		//--------------------------------------
		//IAP
		//--------------------------------------
		private void
		handler_AndroidInAppPurchaseManager_OnBillingConnected (UnionAssets.FLE.CEvent e)
		{
				BillingResult result = e.data as BillingResult;
		
				// Success leads on to the product-details request, whose result arrives in the
				// retrieve handler.
				if (result.isSuccess) {
						//fetch prices from the store
						SA_Singleton<AndroidInAppPurchaseManager>.instance.retrieveProducDetails ();
				} else {
		
						AndroidMessage.Create ("Unable to connect to shop: " , result.message);
				}			
		}

		private void
		handler_AndroidInAppPurchaseManager_OnRetriveProductsFinised (UnionAssets.FLE.CEvent e)
		{
				// Clearing first keeps repeated retrievals from duplicating entries;
				// _ownedProducts is not cleared, so IDs add up across retrievals.
				_availableProducts.Clear ();
				BillingResult result = e.data as BillingResult;
		
				if (result.isSuccess) {
						foreach (GooglePurchaseTemplate purchase in SA_Singleton<AndroidInAppPurchaseManager>.instance.inventory.purchases) {
								_ownedProducts.Add (purchase.SKU);
						}

						// Keeps the configured order and only configured IDs the store returned; a
						// configured ID the store lacks is left out.
						foreach (KMIAPProduct conf in _productsToBeChecked) {
								foreach (GoogleProductTemplate tpl in SA_Singleton<AndroidInAppPurchaseManager>.instance.inventory.products) {
										if (conf._id == tpl.SKU) {
												// Cuts the title before its last '(': "Gold Pack (My
												// Game)" gives "Gold Pack " with a trailing space. A
												// title with no '(' gives -1 and Substring throws
												// ArgumentOutOfRangeException.
												string name = tpl.title.Substring (0, tpl.title.LastIndexOf ('('));
												_availableProducts.Add (new KMIAPProduct (conf._id, name, tpl.description, conf._effect, tpl.price, conf._isConsumable));
								
												// A consumable still owned from an earlier purchase
												// is consumed now; the consume result later raises
												// productBought through the consumed handler, and
												// its ID stays in _ownedProducts.
												if (conf._isConsumable && _ownedProducts.Contains (conf._id))
														SA_Singleton<AndroidInAppPurchaseManager>.instance.consume (conf._id);
										}
								}
						}

						// Raised only on success; a failed retrieval sends no event.
						notify_KMIAPManager_shopPrepared ();
				} else {
				}
		}

		private void
		handler_AndroidInAppPurchaseManager_OnProductPurchased (UnionAssets.FLE.CEvent e)
		{
				BillingResult result = e.data as BillingResult;
		
				if (result.isSuccess) {
						//consume the product right avya
						foreach (KMIAPProduct product in _availableProducts) {
								// Matches against _availableProducts, so a purchase whose SKU is
								// not in that list raises no event.
								if (product._id == result.purchase.SKU) {
										if (product._isConsumable) {
												// Consumables are not added to _ownedProducts;
												// productBought waits for the consume result.
												SA_Singleton<AndroidInAppPurchaseManager>.instance.consume (product._id);
										} else {
												_ownedProducts.Add (result.purchase.SKU);
												notify_KMIAPManager_productBought (product);
										}
										// Stops at the first matching product.
										break;
								}
						}
				} else {
						// Every failed purchase result is reported as a cancel, whatever its
						// cause.
						notify_KMIAPManager_PurchaseCanceled ();
				}
		}

		private void
		handler_AndroidInAppPurchaseManager_OnProductConsumed (UnionAssets.FLE.CEvent e)
		{
				BillingResult result = e.data as BillingResult;
				if (result.isSuccess) {
						foreach (KMIAPProduct product in _availableProducts) {
								// There is no break here, so each entry with this ID raises
								// productBought.
								if (product._id == result.purchase.SKU) {
										notify_KMIAPManager_productBought (product);
								}
						}
				} else {
				}
	
		}

		//--------------------------------------
		//Game Center
		//--------------------------------------

		private void
		handler_KMGameCenterManager_Connected ()
		{
				// Loading the store starts billing setup, whose result arrives in the
				// billing-connected handler.
				SA_Singleton<AndroidInAppPurchaseManager>.instance.loadStore (KMApplicationVersion.instance._androidIAPHash);
		}

		private void
		handler_KMGameCenterManager_Disconnected ()
		{
				// Disconnect empties the available list but keeps owned IDs.
				_availableProducts.Clear ();
		}

		public override void 
		ClearPurchases ()
		{
				// Clears the local set, then consumes each inventory purchase; each successful
				// consume raises productBought for IDs found in _availableProducts.
				_ownedProducts.Clear ();
				foreach (GooglePurchaseTemplate purchase in SA_Singleton<AndroidInAppPurchaseManager>.instance.inventory.purchases) {
						SA_Singleton<AndroidInAppPurchaseManager>.instance.consume (purchase.SKU);	
				}
		}

}
