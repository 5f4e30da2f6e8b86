using System;
using System.Collections.Generic;
using UnityEngine;

namespace RalveZa
{
	public class MessageInboxMediator : ListenerMediator
	{
		[Inject] public MessageInboxView view { get; set; }
		[Inject] public INavigationService uiNavigationService { get; set; }
		[Inject] public INetworkService networkService { get; set; }
		[Inject] public IInventoryService inventoryService { get; set; }
		[Inject] public PurchaseSignal purchaseSignal { get; set; }
		[Inject] public IMessagePortalService messagePortalService { get; set; }
		[Inject] public IServerTimeService serverTimeService { get; set; }
		[Inject] public IBadgesService badgesService { get; set; }
		[Inject] public ShowMessageInboxSignal showMessageInboxSignal { get; set; }
		[Inject] public PurchaseCompleteSignal purchaseCompleteSignal { get; set; }
		
		protected override void RegisterListeners()
		{
			base.RegisterListeners();
			RegisterListener<List<ItemVO>, bool>(purchaseCompleteSignal, OnPurchaseComplete, ListenerMediationEvent.ON_REGISTER, ListenerMediationEvent.ON_REMOVE);
		}

		/// <summary>
		/// The opened entry starts hidden, and the list is filled once the config is ready.
		/// </summary>
		protected override void OnConfigReady()
		{
			view.inboxOpenedEntry.gameObject.SetActive(false);
			Refresh();
		}

		private void Refresh()
		{
			//We wanna grab our messages from our inventory, but no notifications(they're handled elsewhere).
			List<NewsItemVO> messages = messagePortalService.GetFilteredInboxItems();

			//First tear down any unused messages that might exist in a grid.
			List<Transform> messageEntryViews = view.inboxItemGrid.GetChildList();
			bool refreshGrid = false;

			// Counts down from the child count to the message count. For example, 5 children and 3
			// messages hide children 5 and 4, which are indexes 4 and 3.
			for(int i = messageEntryViews.Count; i > messages.Count; --i)
			{
				MessageInboxEntryView messageEntryView = messageEntryViews[i-1].GetComponent<MessageInboxEntryView>();
				messageEntryView.gameObject.SetActive(false);
				refreshGrid = true;
			}

			//Go through our message list and add in needed view prefabs.
			for(int i = 0; i < messages.Count; ++i)
			{
				GameObject messageEntryObject = null;

				// Existing children are reused by index, and a new prefab is added only when the
				// grid runs short.
				if(messageEntryViews.Count <= i)
				{
					messageEntryObject = NGUITools.AddChild(view.inboxItemGrid.gameObject, view.inboxEntryPrefab);
					refreshGrid = true;
				}else{
					messageEntryObject = messageEntryViews[i].gameObject;
				}

				MessageInboxEntryView messageEntryView = messageEntryObject.GetComponent<MessageInboxEntryView>();

				//Setup our entry with whatever info it needs to be filled out.
				NewsItemVO message = messages[i];
				// When start_date is 0 the age is taken from date_created instead. Both are
				// subtracted from server time, so all three must use the same unit.
				long timeSinceArrival = message.start_date == 0 ? 
					serverTimeService.GetServerTimeSinceEpoch() - message.date_created :
					serverTimeService.GetServerTimeSinceEpoch() - message.start_date;

				messageEntryView.SetupUsingItem(message, timeSinceArrival);

				if(messageEntryView.openButton != null)
				{
					//Be real paranoid about this listener, as it's really easy to get duplicates.
					messageEntryView.openButton.onClickedSignal.RemoveListener(OnItemClicked);
					messageEntryView.openButton.onClickedSignal.AddListener(OnItemClicked);
				}
			}

			// The grid is repositioned only when children were added or hidden; a grid with only
			// updated content keeps its layout.
			view.inboxItemGrid.repositionNow = refreshGrid;
		}

		private void OnItemClicked(BasicButtonView button)
		{
			MessageInboxEntryView messageEntryView = button.gameObject.GetComponent<MessageInboxEntryView>();
			view.inboxOpenedEntry.gameObject.SetActive(true);

			long timeSinceArrival = messageEntryView.associatedInboxItem.start_date == 0 ? 
				serverTimeService.GetServerTimeSinceEpoch() - messageEntryView.associatedInboxItem.date_created :
				serverTimeService.GetServerTimeSinceEpoch() - messageEntryView.associatedInboxItem.start_date;

			view.inboxOpenedEntry.SetupUsingItem(messageEntryView.associatedInboxItem, timeSinceArrival);

			//This tiny little section be a bit fussy, so hitting it pretty paranoid to make sure it doesn't double dispatch.
			view.inboxOpenedEntry.collectButton.onClickedSignal.RemoveListener(OnCollectButtonPressed);
			view.inboxOpenedEntry.collectButton.onClickedSignal.AddListener(OnCollectButtonPressed);

			// The item is marked viewed before Refresh, so the list drops its "new" indicator on
			// this same pass.
			messagePortalService.SetInboxItemAsViewed(messageEntryView.associatedInboxItem);
			badgesService.UpdateKnownBadges();
			Refresh();
		}

		private void OnCollectButtonPressed(BasicButtonView button)
		{
			MessageInboxEntryView messageEntryView = view.inboxOpenedEntry;
			// Depends on the reward window holding the entry added in SetupUsingItem, so the
			// opened entry must already be set up.
			ProductEntryVO productEntryVO = messageEntryView.rewardWindow.GetProductEntry();
			PurchaseEntryData data = new PurchaseEntryData(productEntryVO.id, productEntryVO.product_records, productEntryVO.price, 1);
			purchaseSignal.Dispatch (data);
			messageEntryView.collectButton.SetButtonEnabled(false);

			//Disable dismiss in case this hangs up.
			messageEntryView.dismissButton.SetButtonEnabled(false);

			//Display a loading indicator in case it hangs up.
			if(view.loadingIndicator != null) {
				view.loadingIndicator.SetActive(true);
			}

			// The item is marked collected right away, before the purchase result arrives, even if
			// the purchase later fails.
			messagePortalService.SetInboxItemAsCollected(messageEntryView.associatedInboxItem);
		}

		/// <summary>
		/// Runs on every purchase completion while the mediator is listening, and ignores the
		/// success flag.
		/// </summary>
		private void OnPurchaseComplete(List<ItemVO> items, bool success)
		{
			//Turn off the loading indicator if it's on.
			if(view.loadingIndicator != null) {
				view.loadingIndicator.SetActive(false);
			}
			view.inboxOpenedEntry.dismissButton.SetButtonEnabled(true);

			view.inboxOpenedEntry.gameObject.SetActive(false);
		}

		private void DeleteCurrentItem(ItemVO item)
		{
			DeleteItemRequestVO deleteItemRequestVO = new DeleteItemRequestVO(item.item_id);
			deleteItemRequestVO.onFailure = (ItemResponseVO responseVO) =>
				{Logger.Error ("Failed to delete inbox item!"); return;};
			
			networkService.ExecuteRequest<ItemResponseVO>(deleteItemRequestVO);

			//Track our gone items locally in the cache.
			List<string> toDelete = new List<string>();
			toDelete.Add(item.item_id);
			inventoryService.RemoveInventoryItemsById(toDelete);
		}

		private void OnOkClicked(BasicButtonView button)
		{
			Refresh();
		}
	}
}
