/*
 * Fills one inbox entry from a NewsItemVO: title, body text with an optional metadata value,
 * relative arrival time, reward section, and collected and new indicators. Optional widgets are
 * null-checked, so the same component can serve both list rows and the opened entry. Whether the
 * item contains a product decides which body label is active and whether the reward cell gets the
 * item's product_entry_id. Dismissing only deactivates the object.
 */
using UnityEngine;
using System.Collections.Generic;
using strange.extensions.mediation.impl;

namespace RalveZa
{
	public class MessageInboxEntryView : View 
	{
		public NewsItemVO associatedInboxItem;
		public LocalizedLabel titleLabel;
		public LocalizedLabel messageLabel;
		public LocalizedLabel messageLabelNoProduct;
		public LocalizedLabel dateLabel;
		
		public GameObject rewardCollectionSection;
		public RewardWindowView rewardWindow;
		public GameObject rewardAvailableIndicator;
		public GameObject rewardCollectedIndicator;
		public GameObject messageNewIndicator;

		public BasicButtonView collectButton;
		public BasicButtonView dismissButton;
		public BasicButtonView openButton;
		
		public List<string> metadataStringsToAddToMessage;
		
		public MessageInboxEntryView() { }
		
		public void SetupUsingItem(NewsItemVO inboxItem, long timeSinceArrival) {
			associatedInboxItem = inboxItem;
			
			if (rewardWindow != null) {
				// Clearing first lets a reused entry drop the previous item's rewards.
				rewardWindow.ClearCurrentRewards();
			}
			
			if (!string.IsNullOrEmpty(inboxItem.content_title_id)) {
				titleLabel.SetLabel(inboxItem.content_title_id);
			}
			
			if (inboxItem.content_body_ids != null && inboxItem.content_body_ids.Count > 0 && !string.IsNullOrEmpty(inboxItem.content_body_ids[0])) {
				string labelString = string.Empty;
				
				// If several listed keys exist in metadata, the last one in the list wins. With no
				// match, an empty string is passed as the label argument.
				if(metadataStringsToAddToMessage != null)
				{
					foreach(string mString in metadataStringsToAddToMessage)
					{
						if(inboxItem.metadata != null && inboxItem.metadata.ContainsKey(mString))
						{
							labelString = inboxItem.metadata[mString];
						}
					}
				}

				if(messageLabel != null)
				{
					// Both labels receive the same text; only one stays active, depending on
					// whether a product is attached.
					messageLabel.SetLabel(inboxItem.content_body_ids[0], labelString);
					messageLabel.gameObject.SetActive(inboxItem.ContainsProduct());
				}

				if(messageLabelNoProduct != null)
				{
					messageLabelNoProduct.SetLabel(inboxItem.content_body_ids[0], labelString);
					messageLabelNoProduct.gameObject.SetActive(!inboxItem.ContainsProduct());
				}
			}
			
			if(dateLabel != null) {
				dateLabel.SetLabel(TimerView.CreateTimeString(timeSinceArrival, true, true, TimerFrequency.Minutes, false, true));
			}
			
			if(rewardCollectionSection != null) {
				rewardCollectionSection.SetActive(inboxItem.ContainsProduct());
			}
			
			if(rewardWindow != null) {
				if(inboxItem.ContainsProduct()) {
					rewardWindow.rewardCellFixed.gameObject.SetActive(true);
					// Metadata is indexed without a check, so this relies on product items having
					// a product_entry_id key.
					rewardWindow.AddProductEntry(inboxItem.metadata["product_entry_id"]);
				} else {
					rewardWindow.rewardCellFixed.gameObject.SetActive(false);
				}
			}
			
			// Without metadata, the collect button and indicators keep whatever state they had
			// before.
			if(inboxItem.metadata != null) {
				if(collectButton != null) {
					collectButton.gameObject.SetActive(!inboxItem.IsCollected());
					collectButton.SetButtonEnabled(!inboxItem.IsCollected());
				}
				
				if(rewardCollectedIndicator != null) {
					rewardCollectedIndicator.SetActive(inboxItem.IsCollected());
				}
				
				if(rewardAvailableIndicator != null) {
					rewardAvailableIndicator.SetActive(inboxItem.ContainsProduct() && !inboxItem.IsCollected());
				}
			}
			
			if(messageNewIndicator != null) {
				// The new marker shows until the item counts as viewed.
				messageNewIndicator.SetActive(!inboxItem.IsViewed());
			}
			
			if(dismissButton != null) {
				dismissButton.onClickedSignal.AddListener(OnDismiss);
			}
		}
		
		private void OnDismiss(BasicButtonView button) {
			gameObject.SetActive(false);
		}
	}
}
