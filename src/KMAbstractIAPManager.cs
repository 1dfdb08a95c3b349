/*
 * Defines a product record and a base in-app purchase manager that platform subclasses extend.
 * Callers pass a product list to InitializeShop, which keeps it for later matching against store
 * data. Subclasses then fill availableProducts and ownedProducts and raise the events through the
 * protected notify methods. Buy here only raises the start-buying event and IsConnected reports
 * false, so reaching a real store depends on a subclass overriding them.
 */
using System.Collections.Generic;


/// <summary>
/// Being a struct, each KMIAPProduct is copied on assignment and when read from a List, so changing
/// a field of a list element needs the element written back.
/// </summary>
public struct KMIAPProduct
{
		public string _id;			//product ID in shop
		public string _name;		//product name to appear in the shop
		public string _description;	//description
		public string _effect;		//type of product
		public string _price;		//product price
		public bool _isConsumable;	//can the product be consumed

		/// <summary>
		/// Leaves name, description and price empty; the Android subclass reads configured entries
		/// like these and builds full entries with the six-argument constructor once store details
		/// arrive.
		/// </summary>
		public KMIAPProduct (string id, string effect, bool isConsumable)
		{
				_id = id;
				_name = string.Empty;
				_description = string.Empty;
				_effect = effect;
				_price = string.Empty;
				_isConsumable = isConsumable;
		}

		/// <summary>
		/// Price is kept as the string the caller supplies, so it is shown as given rather than
		/// computed on.
		/// </summary>
		public KMIAPProduct (string id, string name, string description, string effect, string price, bool isConsumable)
		{
				_id = id;
				_name = name;
				_description = description;
				_effect = effect;
				_price = price;
				_isConsumable = isConsumable;
		}

}

public class KMAbstractIAPManager
{

		//======================================================================================
		//																			CONSTRUCTORS
		//======================================================================================

		public KMAbstractIAPManager ()
		{
	
		}

		//======================================================================================
		//																		    EVENT DEFENITIONS
		//======================================================================================

		public delegate void KMAbstractIAPManager_startPreparingShop ();
		public event KMAbstractIAPManager_startPreparingShop event_KMAbstractIAPManager_startPreparingShop;
	
		public delegate void KMAbstractIAPManager_shopPrepared ();
		public event KMAbstractIAPManager_shopPrepared event_KMAbstractIAPManager_shopPrepared;

		public delegate void KMAbstractIAPManager_InventoryStateChanged ();
		public event KMAbstractIAPManager_InventoryStateChanged event_KMAbstractIAPManager_InventoryStateChanged;

		public delegate void KMAbstractIAPManager_startBuyingProduct ();
		public event KMAbstractIAPManager_startBuyingProduct event_KMAbstractIAPManager_startBuyingProduct;

		/// <summary>
		/// Passes the whole product so listeners can read fields such as _effect and _isConsumable
		/// without looking the ID up again.
		/// </summary>
		public delegate void KMAbstractIAPManager_productBought (KMIAPProduct product);
		public event KMAbstractIAPManager_productBought event_KMAbstractIAPManager_productBought;

		public delegate void KMAbstractIAPManager_PurchaseCanceled ();
		public event KMAbstractIAPManager_PurchaseCanceled event_KMAbstractIAPManager_PurchaseCanceled;


		//======================================================================================
		//																					FIELDS
		//======================================================================================

		protected List<KMIAPProduct> _productsToBeChecked;
		/// <summary>
		/// Starts empty and holds only products a subclass matched against the store;
		/// _productsToBeChecked stays null until InitializeShop runs.
		/// </summary>
		protected List<KMIAPProduct> _availableProducts = new List<KMIAPProduct> ();
		/// <summary>
		/// A HashSet of product IDs, so adding an ID that is already owned changes nothing.
		/// </summary>
		protected HashSet<string> _ownedProducts = new HashSet<string> ();

		//======================================================================================
		//																   PUBLIC PROPERTIES
		//======================================================================================
		public List<KMIAPProduct> availableProducts {
				// Returns the live list rather than a copy, so callers see later Clear and Add
				// calls and can also modify it.
				get { return _availableProducts;} 
		}

		public HashSet<string> ownedProducts {
				get { return _ownedProducts;} 
		}

		//======================================================================================
		//																		   PUBLIC METHODS
		//======================================================================================

		//virtual destructor
		public virtual void
		OnDestroy ()
		{

		}


		/// <summary>
		/// Each notify method checks for null because invoking an event with no subscribers would
		/// throw a NullReferenceException.
		/// </summary>
		protected virtual void
		notify_KMIAPManager_shopPrepared ()
		{
				if (event_KMAbstractIAPManager_shopPrepared != null) {
						event_KMAbstractIAPManager_shopPrepared ();
				}
		}

		protected virtual void
		notify_KMIAPManager_InventoryStateChanged ()
		{
				if (event_KMAbstractIAPManager_InventoryStateChanged != null) {
						event_KMAbstractIAPManager_InventoryStateChanged ();
				}
		}

		protected virtual void
		notify_KMIAPManager_productBought (KMIAPProduct product)
		{
				if (event_KMAbstractIAPManager_productBought != null) {
						event_KMAbstractIAPManager_productBought (product);
				}
		}

		protected virtual void
		notify_KMIAPManager_PurchaseCanceled ()
		{
				if (event_KMAbstractIAPManager_PurchaseCanceled != null) {
						event_KMAbstractIAPManager_PurchaseCanceled ();
				}

		}
	
		//shop
		public virtual void
		InitializeShop (List<KMIAPProduct> products)
		{
	
				// Stores the caller's list reference, not a copy; calling again replaces the
				// earlier list.
				_productsToBeChecked = products;
		}
	
		public virtual void
		Buy (string productID)
		{
				// The base only announces the start of a purchase; no store request happens here.
				if (event_KMAbstractIAPManager_startBuyingProduct != null) {
						event_KMAbstractIAPManager_startBuyingProduct ();
				}
		}



		public virtual bool
		IsConnected ()
		{
				// With no store behind it, the base always reports not connected.
				return false;
		}

		public virtual void 
		ClearPurchases ()
		{
		}
	
}
