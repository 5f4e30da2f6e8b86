/*
 * Handles a shop item button. A click first sets the profile currency filter from the purchase's
 * currency records, then builds confirm dialog data from the view's product data and dispatches
 * it. The dialog's confirm callback dispatches the purchase only when funds are sufficient. As
 * rewards handler for unit upgrades and "unlock_xp" entries, it moves shop unit cards on to their
 * next variant. It does this using two comma-separated lists kept in player prefs.
 */
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace RalveZa
{
	public class ShopItemButtonMediator : ListenerMediator, IRewardsHandler
	{
		#region Injects

		[Inject]
		public ShopItemButtonView view {get; set;}

		[Inject]
		public PurchaseSignal purchaseSignal { get; set; }

		[Inject]
		public IXPService xpService { get; set; }

		[Inject]
		public ICredDataProvider credData { get; set; }

		[Inject]
		public IOperationExecutor executor {get; set;}

		[Inject]
		public SetUserProfileCurrencyFilteringSignal setUserProfileCurrencyFilteringSignal {get; set;}

		[Inject]
		public RefreshShopSignal refreshShopSignal {get; set;}
		
		[Inject]
		public RefreshConfirmDialogSignal refreshConfirmDialogSignal {get; set;}

		[Inject]
		public INavigationService navigationService { get; set; }

		[Inject]
		public ShowConfirmDialogSignal showConfirmDialogSignal { get; set; }

		#endregion
		
		#region Listener registration	
		
		protected override void RegisterListeners()
		{
			base.RegisterListeners();

			RegisterListener(view.button.onClickedSignal, OnButtonClicked);
		}
		#endregion

		#region Signal callbacks

		private void OnButtonClicked(BasicButtonView button)
		{
			if(!view.enabled) return;

			// Each currency record dispatches a filter, None for hard and HardOnly for soft, so
			// the last currency record decides.
			foreach (ProductRecordVO pr in view.purchaseData.productRecords) {
				if (CurrencyType.IsCurrencyType (pr.id)) {
					CurrencyType type = CurrencyType.GetTypeByProductId (pr.id);
					if (type == CurrencyType.CURRENCY_HARD) {
						setUserProfileCurrencyFilteringSignal.Dispatch (CurrencyUpdateFilter.None);
					}
					if (type == CurrencyType.CURRENCY_SOFT) {
						setUserProfileCurrencyFilteringSignal.Dispatch (CurrencyUpdateFilter.HardOnly);
					}
				}
			}

			if(view.purchaseData.shopEntryId.Contains("unlock_xp")) 
			{
				view.purchaseData.rewardsHandler = this;
			}

			ConfirmDialogData confirmData = new ConfirmDialogData ();
			confirmData.title = view.data.name;
			confirmData.subTitle = view.data.description;
			confirmData.description = view.data.description;
			confirmData.imageId = view.data.image_url;
			confirmData.price = view.data.price;
			confirmData.callback = OnConfirm;
			confirmData.buttonText = view.data.localizedPrice;
			confirmData.unitId = view.currentUpgrade != null ? view.currentUpgrade.classId : string.Empty;
			confirmData.unitQuantity = view.purchaseData.productRecords[0].quantity;

			if(view.data.metadata.ContainsKey(ShopMenuView.SHOP_CELL_SIZE))
			{
				int imageSlots = 1;
				// TryParse writes 0 when parsing fails, so a non-numeric size gives 0 slots rather
				// than 1.
				int.TryParse(view.data.metadata[ShopMenuView.SHOP_CELL_SIZE], out imageSlots);
				confirmData.imageSlotCount = imageSlots;
			}

			foreach(string tag in view.data.tag_ids)
			{
				if(tag.Contains("gacha"))
				{
					if(view.data.metadata.ContainsKey("condition-tier-equals"))
					{
						int tier = -1;
						// A non-numeric tier parses to 0 and is looked up as tier 0; only a parsed
						// negative value skips the lookup.
						int.TryParse(view.data.metadata["condition-tier-equals"], out tier);

						if(tier >= 0)
						{
							foreach (TierVO t in credData.tierData) 
							{
								if(t.tier == tier) 
								{
									confirmData.subTitle = t.name;
									break;
								}
							}
						}

					}

					confirmData.gachaId = view.data.productId;
					// The first gacha tag ends the tag loop; card tags do not.
					break;
				}
				else if(tag.Contains("shop_cards"))
				{
					int cardCount = 0;

					// The card count is the last underscore-separated part of the entry id; e.g.
					// "x_y_2" with 5 variants for the skin shows 5 - 2 + 1 = 4.
					int.TryParse(view.data.id.Split('_').ToList().Last(), out cardCount);

					confirmData.buttonText = Localization.Format("INDIVIDUAL_CARD_UI_COPY_3", (ShopMenuMediator.shopCardVariants[view.currentUpgrade.skinId].Count - cardCount + 1).ToString());
				}
			}

			showConfirmDialogSignal.Dispatch(confirmData);
		}

		private void OnConfirm(ConfirmDialogView confirmDialog)
		{
			// Nothing is dispatched when funds are short.
			if (!view.button.hasSufficientFunds)
				return;
			
			if(view.currentUpgrade != null)
			{
				view.purchaseData.rewardsHandler = this;
			}
			purchaseSignal.Dispatch (view.purchaseData);
		}

		public void HandleRewards(string skinId, long itemQuantity)
		{
			// The two lists are aligned by index: the skin's position in the current-cards list
			// selects its product id in the other list.
			var creatingCards = PlayerPrefsString.GetValueSafe(PlayerPrefsString.SHOP_CURRENT_CARDPRODUCTS.key).Split(',').ToList();
			var currentCards = PlayerPrefsString.GetValueSafe(PlayerPrefsString.SHOP_CURRENT_CARDS.key).Split(',').ToList();

			var index = currentCards.FindIndex(s => s.Equals(skinId));
			var currentCardProductId = creatingCards[index];

			if(!string.IsNullOrEmpty(currentCardProductId))
			{
				// The next card is the variant whose prerequisite_entry metadata equals the
				// current product id. If there is none, the entry is tagged unavailable (only
				// once) and redrawn. Otherwise the list slot is updated and the next card shown.
				var nextCard = ShopMenuMediator.shopCardVariants[skinId].Where(card => {

					return card.metadata.ContainsKey("prerequisite_entry") && card.metadata["prerequisite_entry"] == currentCardProductId;

				}).FirstOrDefault();

				if(nextCard == null)
				{
					if(!view.data.tag_ids.Contains("unavailable")) view.data.tag_ids.Add("unavailable");
					view.Init(view.data, false);
				}
				else
				{
					creatingCards[index] = nextCard.id;
					StartCoroutine(WaitThenUpdateUnitCard(nextCard));
				}
			}
		}

		private IEnumerator WaitThenUpdateUnitCard(ProductEntryVO entryVo)
		{
			// Init is deferred by one frame.
			yield return null;
			view.Init(entryVo, false);
		}

		private IEnumerator WaitThenShowLevelUp()
		{
			// Waits the generic notification time, then shows level-up notifications and refreshes
			// the shop.
			yield return new WaitForSeconds(GameProperties.notificationGenericTime);
			xpService.HandleLevelUpNotifications();
			refreshShopSignal.Dispatch();
		}
		#endregion

	}
}
