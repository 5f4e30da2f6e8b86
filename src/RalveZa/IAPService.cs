/*
 * Platform-independent part of in-app purchasing. LoadProducts fetches store-tagged product
 * entries from the server, registers each id with the platform subclass and then has it load its
 * store. HandleInAppPurchase stores the entry and a fresh promise, which the subclass resolves
 * through HandlePurchaseCompleteCleanup; both live in single fields, so a purchase started before
 * cleanup replaces them.
 */
using strange.extensions.promise.impl;
using System.Collections.Generic;

namespace RalveZa
{
	public abstract class IAPService : IIAPService
	{
		protected PurchaseEntryData purchaseEntryData;

		[Inject]
		public IProductService productService {get;set;}

		[Inject]
		public IPurchaseService purchaseService {get;set;}

		[Inject]
		public UpdateBalanceSignal updateBalanceSignal {get;set;}

		[Inject]
		public PurchaseCompleteSignal purchaseCompleteSignal {get;set;}

		[Inject]
		public IAnalyticsService analyticsService {get;set;}

		protected Dictionary<string, string> productPrices {get;set;}
		/// <summary>
		/// Never cleared, so each successful load appends its ids after those already present;
		/// GetProductEntryIds hands out this same list.
		/// </summary>
		protected List<string> productEntryIds = new List<string>();
		protected Promise<PurchaseResponseVO, bool> purchaseResultPromise;

		/********* INIT *********/

		public IAPService () { }

		protected abstract List<string> GetProductEntryTags();
		protected abstract void AddIAPProductId(string id);
		protected abstract void LoadInAppStore();


		/********* PURCHASING *********/

		public virtual Promise<PurchaseResponseVO, bool> HandleInAppPurchase(PurchaseEntryData paramPurchaseEntryData) {
			this.purchaseEntryData = paramPurchaseEntryData;
			this.purchaseResultPromise = new Promise<PurchaseResponseVO, bool> ();
			return this.purchaseResultPromise;
		}

		public void LoadProducts(){
			Logger.Log ("Loading IAP Products", GameLoggerLevel.PURCHASE);

			// Make a request to our product endpoint to get all product entries that are under our store tag
			productService.RequestProductEntriesByTags(GetProductEntryTags(), 
				new ProductEntryResponseHandler(OnCurrencyProductEntriesRetrieved)
			);
		}

		private void OnCurrencyProductEntriesRetrieved(GetProductEntryResponseVO productResponse, bool success) {
			if(success) {
				Logger.Log("Received product entries for currency. Catalog version: " + productResponse.product_catalog_version, GameLoggerLevel.PURCHASE);
				ProcessCurrencyProducts(productResponse.items);
			}
			else {
				Logger.Error("Request for currency product entries failed");
			}
		}

		public List<string> GetProductEntryIds() {
			return productEntryIds;
		}

		private void ProcessCurrencyProducts(List<ProductEntryVO> currencyProducts){			
			foreach (var product in currencyProducts) {
				productEntryIds.Add (product.id);
				Logger.Log("product id : " + product.id, GameLoggerLevel.PURCHASE);
				AddIAPProductId(product.id);
			}
			// The store is loaded only after every id has been added, so the platform has the full
			// product set when it connects.
			LoadInAppStore();
		}

		protected virtual void HandlePurchaseSuccess(PurchaseResponseVO purchaseTransaction)
		{
			// A response without new inventory items skips both signals.
			if (purchaseTransaction.inventory_items == null || purchaseTransaction.inventory_items.Count == 0)
				return;

			// Send message for item pickup
			List<ItemVO> newInventoryItems = purchaseTransaction != null ? purchaseTransaction.inventory_items : null;
			if (newInventoryItems != null && purchaseTransaction != null) {
				// updated_inventory_items is appended to the response's own inventory_items list,
				// so the dispatched list holds both.
				newInventoryItems.AddRange (purchaseTransaction.updated_inventory_items);
			}
			this.purchaseCompleteSignal.Dispatch (newInventoryItems, true);

			// Send message to update balance
			this.updateBalanceSignal.Dispatch (
				purchaseTransaction.currency_balance, 
				false
			);
		}

		protected virtual void HandlePurchaseCompleteCleanup(PurchaseResponseVO response = null, bool success = false)
		{
			// send back result to purchaser
			this.purchaseResultPromise.Dispatch(response, success);
			this.purchaseResultPromise = null;

			// clean state
			this.purchaseEntryData = null;
		}

		public virtual void UpdateLocalizedPrice(ProductEntryVO entryVo) {
			// The base version only logs a warning and leaves the entry unchanged.
			Logger.Warn("Should not call UpdateLocalizedPrice on a base class");
		}
	}
}
