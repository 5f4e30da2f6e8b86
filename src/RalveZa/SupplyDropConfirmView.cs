/*
 * Drives the supply drop confirmation panel. InitWithProduct presents it, then sets the video
 * option's button, its label and the title key from whether an ad video is available.
 */
using UnityEngine;
using strange.extensions.mediation.impl;

namespace RalveZa
{
	public class SupplyDropConfirmView : View
	{

			public ConfirmDialogData				associatedData;

			public BasePresentableView 		presentable;
			public LocalizedLabel				titleLabel;
			public LocalizedLabel				supplyDropVideoTitle;
			public BundledImageView 			bundledImageViewRegularSupply;
			public BundledImageView 			bundledImageViewVideoSupply;
			public BasicButtonView 				actionButtonRegularSupply;
			public BasicButtonView 				actionButtonVideoSupply;
			public InputDetectable 				cancelInputDetectable;
			public GameObject 						waitForRewardGameObject;
			public LocalizedLabel 			progressMessage;
			public string 					adVideoAvailableKey = "AD_VIDEO_AVAILABLE";
			public string					adVideoUnavailableKey = "AD_VIDEO_UNAVAILABLE";
	
		public void InitWithProduct(bool adVideoAvailable)
		{
			presentable.PresentView(true);
			actionButtonVideoSupply.SetButtonEnabled(adVideoAvailable);
			actionButtonVideoSupply.label.gameObject.SetActive(adVideoAvailable);
			// Chooses the available or unavailable title key to match the enabled state set above.
			supplyDropVideoTitle.SetLabel (adVideoAvailable ? adVideoAvailableKey : adVideoUnavailableKey);
		}
		
		public void OnEnable()
		{
			// The progress text is reset on every enable.
			progressMessage.SetLabel("NETWORK_PROGRESS");
		}
		
		public void OnDisable()
		{
			// Hides the reward-wait object on disable so it does not reappear on the next showing;
			// null-checked because it may be unassigned.
			if(waitForRewardGameObject != null)
			{
				waitForRewardGameObject.SetActive(false);
			}
		}
	}
}
