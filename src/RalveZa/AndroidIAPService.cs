/*
 * Google Play billing backend for the in-app purchase service. Store setup connects, then
 * retrieves products, which fills prices and queues SKUs already owned. A purchase goes from the
 * Android purchase callback to a server purchase request carrying a JSON receipt, then to
 * consuming the product, then to revenue analytics, success signals and the promise result. Each
 * Android event handler detaches itself on entry, so each subscription serves one callback.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

using strange.extensions.promise.impl;

namespace RalveZa
{
	public class AndroidIAPService : IAPService
	{
		/// <summary>
		/// SKUs the store reports as purchased at retrieval time; they are redeemed one at a time
		/// from the head and removed as each consume succeeds.
		/// </summary>
		List<string> pendingPurchases;
		/// <summary>
		/// Server response for the purchase in progress, kept from OnPurchaseComplete until the
		/// consume result arrives and cleared by the cleanup override.
		/// </summary>
		PurchaseResponseVO purchaseTransaction;

		/********* INIT *********/

		public AndroidIAPService() {}

		protected override void AddIAPProductId(string id)
		{
			AndroidInAppPurchaseManager.Client.AddProduct(id);
		}

		protected override void LoadInAppStore()
		{
			AndroidInAppPurchaseManager.ActionBillingSetupFinished += OnAndroidBillingInitComplete;
			AndroidInAppPurchaseManager.Client.Connect();
		}


		/********* PURCHASING *********/

		public override Promise<PurchaseResponseVO, bool> HandleInAppPurchase(PurchaseEntryData paramPurchaseEntryData)
		{
			base.HandleInAppPurchase(paramPurchaseEntryData);

			// Both handlers are attached before Purchase, so a callback raised from it finds them
			// in place.
			AndroidInAppPurchaseManager.ActionProductPurchased += OnAndroidProductPurchased;
			AndroidInAppPurchaseManager.ActionProductConsumed += OnAndroidProductConsumed;
			AndroidInAppPurchaseManager.Client.Purchase(paramPurchaseEntryData.shopEntryId);

			return purchaseResultPromise;
		}

		protected override List<string> GetProductEntryTags()
		{
			List<string> tags = new List<string>();
			tags.Add ("store_google");
			return tags;
		}


		/********** ANDROID EVENT HANDLERS **********/

		private void OnAndroidProductPurchased(BillingResult result) 
		{	
			AndroidInAppPurchaseManager.ActionProductPurchased -= OnAndroidProductPurchased;

			if (result.IsSuccess) {
				GooglePurchaseTemplate purchase = result.Purchase;
				Logger.Log("Product Purchase Success: " + purchase.OrderId, GameLoggerLevel.PURCHASE);

				RequestPurchase(purchase);
			}
			else {
				// Response codes 1 and -1005 skip the log line and the dialog; other failures show
				// the store message. Either way the consume handler is detached and the promise
				// resolves with a null response and false.
				if (result.Response != 1 && result.Response != -1005) {
					Logger.Log("Product Purchase Failed: code: " + result.Response.ToString(), GameLoggerLevel.PURCHASE);
					AndroidMessage.Create("Product Purchase Failed", result.Message);
				}

				AndroidInAppPurchaseManager.ActionProductConsumed -= OnAndroidProductConsumed;
				HandlePurchaseCompleteCleanup();
			}
		}

		/// <summary>
		/// Packs the Google purchase fields into a JSON receipt and sends it to the purchase
		/// service; OnPurchaseComplete receives the answer.
		/// </summary>
		private void RequestPurchase(GooglePurchaseTemplate purchase){
			Dictionary<string, object> d = new Dictionary<string, object>() {
				{ "orderId", purchase.OrderId },
				{ "packageName", purchase.PackageName },
				{ "productId", purchase.SKU },
				{ "purchaseTime", purchase.Time.ToString() },
				{ "purchaseState", (int)purchase.State},
				{ "developerPayload", purchase.DeveloperPayload },
				{ "purchaseToken", purchase.Token },
				{ "signature", purchase.Signature },
				{ "originalJson", purchase.OriginalJson }
			};

			//Request purchase service
			string json = JsonConvert.SerializeObject(d);
			// The payment holds a single platformReceipt entry with amount 0; the CurrencyType key
			// becomes its id string, receipt-google, through the implicit conversion.
			purchaseEntryData.payment = new Dictionary<string, int>();
			purchaseEntryData.payment.Add(CurrencyType.platformReceipt, 0);
			purchaseEntryData.receipt = json;
			purchaseEntryData.transactionId = purchase.Signature;
			purchaseService.RequestPurchase(purchaseEntryData, new PurchaseResponseHandler(OnPurchaseComplete));
		}

		protected void OnPurchaseComplete (PurchaseResponseVO purchaseResponse, bool success) 
		{
			this.purchaseTransaction = purchaseResponse;

			if (success) 
			{
				Logger.Log ("IAPService : Purchase success", GameLoggerLevel.PURCHASE);

				// A successful response with no inventory items returns here, before the balance
				// update and the consume call.
				if (purchaseResponse.inventory_items == null || purchaseResponse.inventory_items.Count == 0)
					return;

				// Send message to update balance
				this.updateBalanceSignal.Dispatch (
					purchaseResponse.currency_balance, 
					false
				);

				// Consume product
				AndroidInAppPurchaseManager.ActionProductConsumed += OnAndroidProductConsumed;
				// shopEntryId is also the id passed to Purchase, so the product bought is the one
				// consumed; OnAndroidProductConsumed finishes the purchase.
				AndroidInAppPurchaseManager.Client.Consume (this.purchaseEntryData.shopEntryId);

				Logger.Log ("Consuming product: " + this.purchaseEntryData.shopEntryId, GameLoggerLevel.PURCHASE);
			} 
			else 
			{
				Logger.Log("IAPService : Purchase failed", GameLoggerLevel.PURCHASE);
			}
		}

		private void OnAndroidBillingInitComplete(BillingResult result) 
		{
			AndroidInAppPurchaseManager.ActionBillingSetupFinished -= OnAndroidBillingInitComplete;
			
			if(result.IsSuccess) 
			{
				Logger.Log("Android Billing Init Success", GameLoggerLevel.PURCHASE);

				AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += OnAndroidRetrieveProductsFinished;
				
				AndroidInAppPurchaseManager.Client.RetrieveProducDetails(); 
			}
			else 
			{
				Logger.Error ("Android Billing Init Failed: code: " + result.Response + " : message:" + result.Message);
			}
		}

		private void OnAndroidRetrieveProductsFinished(BillingResult result)
		{
			AndroidInAppPurchaseManager.ActionRetrieveProducsFinished -= OnAndroidRetrieveProductsFinished;
			
			if (result.IsSuccess) {
				List<GoogleProductTemplate> products = AndroidInAppPurchaseManager.Client.Inventory.Products;
				Logger.Log ("Android Retrieve Products Success: product count: " + products.Count, GameLoggerLevel.PURCHASE);

				productPrices = new Dictionary<string, string> ();
				pendingPurchases = new List<string> ();
				foreach(GoogleProductTemplate product in products) {
					Logger.Log("Product : " + product.SKU + " : " + product.PriceCurrencyCode + " : " + product.Price, GameLoggerLevel.PURCHASE);
					productPrices.Add (product.SKU, product.Price.ToString());
					// Products the inventory reports as purchased are queued and go through
					// RequestPurchase and consumption like a fresh purchase.
					if (AndroidInAppPurchaseManager.Client.Inventory.IsProductPurchased (product.SKU)) {
						pendingPurchases.Add(product.SKU);
					}
				}
				ProcessPendingPurchases();
			}
			else {
				Logger.Error ("Android Retrieve Products Failed: code: " + result.Response + " : message:" + result.Message);
			}
		}

		private void ProcessPendingPurchases() {
			
			if (pendingPurchases == null ) {
				return;
			}
			if (pendingPurchases.Count == 0) {
				return;
			}
			
			// Only the head of the queue is sent; the next one starts from
			// OnAndroidProductConsumed after this consume succeeds.
			var product = AndroidInAppPurchaseManager.Client.Inventory.GetPurchaseDetails (pendingPurchases [0]);
			Logger.Log ("Processing purchase: " + product.SKU, GameLoggerLevel.PURCHASE);
			RequestPurchase (product);
		}

		private void OnAndroidProductConsumed(BillingResult result) 
		{
			AndroidInAppPurchaseManager.ActionProductConsumed -= OnAndroidProductConsumed;

			if (result.IsSuccess) 
			{
				Logger.Log ("Product Consume Success: " + result.Purchase.OrderId, GameLoggerLevel.PURCHASE);

				// record real revenue
				GoogleProductTemplate tmp = AndroidInAppPurchaseManager.Client.Inventory.GetProductDetails(this.purchaseEntryData.shopEntryId);
				// Revenue uses the store's currency code and price for the entry, the JSON receipt
				// and the consumed purchase's signature.
				RevenueAnalyticsRecord r = new RevenueAnalyticsRecord(this.purchaseEntryData.shopEntryId, tmp.PriceCurrencyCode, tmp.Price, string.Empty, purchaseEntryData.receipt, result.Purchase.Signature);
				this.analyticsService.AddRecord(r, EAnalyticsRecordFilter.AllExternal, false, AnalyticsMessageTypeFilter.Misc);

				// Current user can now purchase the product
				HandlePurchaseSuccess(purchaseTransaction);

				// next product
				if (pendingPurchases != null && pendingPurchases.Contains(result.Purchase.SKU)) {
					pendingPurchases.Remove (result.Purchase.SKU);
					ProcessPendingPurchases();
				}
			}
			else {
				if (result.Response != 1 && result.Response != -1005) {
					Logger.Log ("Product Consume Failed: code: " + result.Response, GameLoggerLevel.PURCHASE);
					AndroidMessage.Create("Product Consume Failed", result.Message);
				}
			}

			// Runs on success and failure alike, resolving the promise with the kept server
			// response and the consume outcome.
			HandlePurchaseCompleteCleanup(purchaseTransaction, result.IsSuccess);
		}

		protected override void HandlePurchaseCompleteCleanup(PurchaseResponseVO response = null, bool success = false)
		{
			base.HandlePurchaseCompleteCleanup(response, success);
			// Cleared after the base call, so the response has already reached the promise.
			this.purchaseTransaction = null;
		}

		public override void UpdateLocalizedPrice(ProductEntryVO entryVo)
		{
			GoogleProductTemplate tmp = AndroidInAppPurchaseManager.Client.Inventory.GetProductDetails(entryVo.id);
			// Entries unknown to the Google inventory are left unchanged; known ones are marked
			// in-app and get a currency string in the current culture, e.g. 4.99 under en-US
			// becomes $4.99.
			if (null != tmp) {
				entryVo.isInAppPurchase = true;
				entryVo.localizedPrice = tmp.Price.ToString("C", CultureInfo.CurrentCulture);
			}
		}
	}
}
