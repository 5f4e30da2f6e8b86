/*
 * Runs one shop purchase for the injected entry with input disabled. Entries listed as IAP
 * products go to the IAP service, unless IAP is skipped; then they get a generated platform
 * receipt and take the currency path. Other entries are checked against the price and requested
 * from the purchase service, or an insufficient-funds message is shown. Both request paths retain
 * the command and end in OnPurchaseComplete, which routes rewards to the reward screen or the
 * entry's handler, updates balance and badges and releases. Restore turns input back on.
 */
using System;
using System.Collections.Generic;
using strange.extensions.command.impl;
using UnityEngine;

namespace RalveZa
{
	public class PurchaseCommand : Command
	{
		/// <summary>
		/// Chooses the IAP branch in both ValidatePayment and OnPurchaseComplete.
		/// </summary>
		private bool isInAppPurchase;
		private PurchaseResponseVO purchaseTransaction;

		[Inject]
		public PurchaseEntryData paramPurchaseEntryData {get;set;}
		
		[Inject]
		public IPurchaseService purchaseService { get; set; }
		
		[Inject]
		public IIAPService iapService { get; set; }

		[Inject]
		public INavigationService navigationService { get; set; }
		
		[Inject]
		public IOperationExecutor operationExecutor { get; set; }
		
		[Inject]
		public IProductCatalogDataProvider productCatalogData {get; set;}

		[Inject]
		public UpdateBalanceSignal updateBalanceSignal {get; set;}
		
        [Inject]
		public RefreshBadgesSignal refreshBadgesSignal {get; set;}

		[Inject]
		public PurchaseCompleteSignal purchaseCompleteSignal { get; set; }

		[Inject]
		public ShowRewardScreenSignal showRewardScreenSignal { get; set; }

		[Inject]
		public ShowShopSignal showShopSignal { get; set; }

		[Inject]
		public IMessageService messageService {get; set;}

		[Inject]
		public IInputService inputService {get; set;}
		
		[Inject]
		public IActivateService activateService {get; set;}		
		
		[Inject]
		public IInventoryService inventoryService {get; set;}
		
		public override void Execute()
		{
			// Reset at the start so nothing from an earlier Execute on this instance carries over.
			isInAppPurchase = false;
			purchaseTransaction = null;
            Logger.Log("PurchaseCommand : target object : " + paramPurchaseEntryData.shopEntryId, GameLoggerLevel.PURCHASE);
			// Input stays off until Restore switches it back on.
			inputService.SetInputState(false, InputStateFlags.Generic);
		
			if(iapService.GetProductEntryIds().Contains(paramPurchaseEntryData.shopEntryId)){
                // With skipIAP set, isInAppPurchase stays false, so the entry falls through to
                // price validation carrying the generated payment.
                if(GameProperties.skipIAP)
                {
                    GrantPurchaseForFree();
                }
                else
                {
				    isInAppPurchase = true;
                }
			}				
			ValidatePayment();
		}

        private void GrantPurchaseForFree()
        {
            Logger.Log("Hard currency purchase being granted for free", GameLoggerLevel.PURCHASE);
            // Replaces any payment with one platform-receipt entry; its amount is random from 1 to
            // int.MaxValue - 1, since the integer Range excludes its upper bound.
            paramPurchaseEntryData.payment = new Dictionary<string, int>();
            paramPurchaseEntryData.payment.Add(CurrencyType.platformReceipt, UnityEngine.Random.Range(1, int.MaxValue));
        }

		private void HandleInAppPurchase()
		{
			iapService.HandleInAppPurchase(paramPurchaseEntryData).Then(OnPurchaseComplete);
			// Retain keeps the command alive until OnPurchaseComplete calls Release.
			Retain();
		}

		/// <summary>
		/// Only the insufficient-funds message is shown; no request is made and the command is not
		/// retained.
		/// </summary>
		private void HandleOutOfCurrency()
		{
			PurchaseEntryData purchaseData = paramPurchaseEntryData;
			var navService = navigationService;
			var openShopSignal = showShopSignal;
			purchaseService.ShowInsufficientFundsMessage(purchaseData.price);
		}

		private void ValidatePayment()
		{
			if(isInAppPurchase)
			{
				HandleInAppPurchase();
			}
			else if(purchaseService.ValidatePayment(paramPurchaseEntryData.price))
			{
				Logger.Log("PurchaseCommand : payment validated, requesting purchase of : " + paramPurchaseEntryData.shopEntryId, GameLoggerLevel.PURCHASE);
                // Unless the payment has a key equal to the platform receipt id, the price itself
                // becomes the payment.
                if (!paramPurchaseEntryData.payment.ContainsKey(CurrencyType.platformReceipt.id))
                {
				    paramPurchaseEntryData.payment = paramPurchaseEntryData.price;
                }
				purchaseService.RequestPurchase(paramPurchaseEntryData, OnPurchaseComplete);
				Retain();
			}
			else
			{
				HandleOutOfCurrency();
			}
		}

		private void OnPurchaseComplete(PurchaseResponseVO purchaseResponse, bool success)
		{
			purchaseTransaction = purchaseResponse;
			if(success)
			{
				Logger.Log("PurchaseCommand : Purchase success", GameLoggerLevel.PURCHASE);
				// A success with no items releases at once, with no completion, balance or badge
				// signals.
				if(purchaseTransaction.inventory_items == null || purchaseTransaction.inventory_items.Count == 0)
				{
					Release();
					return;
				}
				Logger.Log("PurchaseCommand : purchaseTransaction" + (purchaseTransaction.inventory_items).ToString() + (purchaseTransaction.inventory_items.Count).ToString(), GameLoggerLevel.PURCHASE);
				string productId = string.Empty;
				// IAP rewards follow the entry's product records, paired by index with the
				// returned items. With 3 records and 2 items, the third reward screen gets a null
				// item.
				if(isInAppPurchase)
				{
					if(paramPurchaseEntryData.productRecords == null || paramPurchaseEntryData.productRecords.Count == 0)
					{
						// With no product records, completion still fires as a success with null
						// items, but balance and badges are not updated.
						purchaseCompleteSignal.Dispatch(null, true);
						Release();
						return;
					}
                    for (int i = 0; i < paramPurchaseEntryData.productRecords.Count; i++ )
                    {
                        ProductRecordVO productRecord = paramPurchaseEntryData.productRecords[i];
						// After the loop productId holds the last record's id, which the chest
						// check below uses.
						productId = productRecord.id;
						if (paramPurchaseEntryData.rewardsHandler == null)
                        {  
							ItemVO itemVO = null;
                            if (purchaseTransaction.inventory_items.Count > i){
								itemVO = purchaseTransaction.inventory_items[i];
							}
                            showRewardScreenSignal.Dispatch(productRecord.id, productRecord.quantity, itemVO);
						} else {
							paramPurchaseEntryData.rewardsHandler.HandleRewards(productRecord.id, productRecord.quantity);
						}
                    }
				}
				else
				{
					// Currency purchases walk the returned items and stop at the first null one,
					// skipping any after it.
					for(int i = 0; i < purchaseTransaction.inventory_items.Count; i++)
					{
						ItemVO purchaseTransactionItem = purchaseTransaction.inventory_items[i];
						if(purchaseTransactionItem == null)
							break;

						string templateId = purchaseTransactionItem.template_id;
						// productId takes the raw template id before the fallback, so tag-named
						// items leave it empty and the badge refresh still runs.
						productId = templateId;
						// Items without a template id are named from their tags, hard currency
						// checked first; with neither tag the empty id is passed on.
						if(string.IsNullOrEmpty(templateId))
						{
							//just use Hard or Soft for those
							if(purchaseTransactionItem.tag_ids.Contains(CurrencyType.CURRENCY_HARD))
							{
								templateId = "hard_currency_1";
							}
                            else if (purchaseTransactionItem.tag_ids.Contains(CurrencyType.CURRENCY_SOFT))
                            {
								templateId = "soft_currency_1";
                            }
						}
						Logger.Log("PurchaseCommand : purchaseTransactionItem - " + purchaseTransactionItem.item_id + " quantity: " + purchaseTransactionItem.quantity, GameLoggerLevel.PURCHASE);
						if (paramPurchaseEntryData.rewardsHandler == null)
                        {    
                            showRewardScreenSignal.Dispatch(templateId, purchaseTransactionItem.quantity, purchaseTransactionItem);
						} else {
							paramPurchaseEntryData.rewardsHandler.HandleRewards(templateId, purchaseTransactionItem.quantity);
						}
					}
                    // addedItems is the response's own list, so the updated items are appended to
                    // inventory_items itself before caching and dispatch.
                    var addedItems = purchaseTransaction.inventory_items;
                    addedItems.AddRange(purchaseTransaction.updated_inventory_items);
                    inventoryService.AddItemsToCache(addedItems);
					purchaseCompleteSignal.Dispatch(addedItems, true);
				}
				// Reached by both success paths that have items, after all rewards are dispatched.
				updateBalanceSignal.Dispatch(purchaseTransaction.currency_balance, false);
                // Badges refresh unless the last product id starts with "chest_"; an empty id
                // refreshes them.
                if (!IsPurchasedIdGachaChest(productId))
                {
                    refreshBadgesSignal.Dispatch();
                }
			}
			else
			{
                // Failure signals completion with null items and false and leaves the balance as
                // it was.
                purchaseCompleteSignal.Dispatch(null, false); 
				Logger.Log("PurchaseCommand : Purchase failed", GameLoggerLevel.PURCHASE);
			}
			// Every path through this callback calls Release exactly once, matching the single
			// Retain made before the request.
			Release();
		}
		
		private bool IsPurchasedIdGachaChest(string id)
        {
            return !string.IsNullOrEmpty(id) && id.StartsWith("chest_");
        }


		/// <summary>
		/// Re-enables the purchasable view and the input disabled in Execute before the base reset.
		/// </summary>
		public override void Restore()
		{
			Logger.Log("PurchaseCommand: Restore() called.", GameLoggerLevel.PURCHASE);
			ReenablePurchasableView();
			inputService.SetInputState(true, InputStateFlags.Generic);
			base.Restore();
		}

		public void ReenablePurchasableView()
		{
			if(paramPurchaseEntryData.purchasableHandler != null)
			{
				paramPurchaseEntryData.purchasableHandler.ReenablePurchaseView();
			}
		}

		/// <summary>
		/// Activates the item and logs the result; the callback releases either way, so the command
		/// must have been retained before this call.
		/// </summary>
		private void RequestActivate(ItemVO item)
		{
			activateService.RequestActivateItem(item.item_id,(ItemResponseVO itemResponse, bool success) =>
			{
				if (success)
				{	
					Logger.Log("RequestActivate: '" + item.template_id + "' is activated", GameLoggerLevel.PURCHASE);
				}
				else
				{
                    Logger.Log("RequestActivate: Failed to activate '" + item.template_id + "'", GameLoggerLevel.PURCHASE);
				}
				Release();
			});
		}
    }
}
