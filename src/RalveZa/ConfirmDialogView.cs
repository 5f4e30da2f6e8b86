/*
 * Drives a modal confirmation dialog from a ConfirmDialogData. Once the data and the navigation
 * service are present, ShowDialog lays out the labels, window height, image, unit cards, gacha
 * stats and price button, then dispatches the confirm signal. Clicking the action button fires the
 * data's callback and does one of three things: closes the dialog, waits for a completion signal
 * behind a loading indicator, or, for a unit shop card, waits for a purchase to finish and
 * advances to the next card product kept in PlayerPrefs. Quest refreshes reprice the button for
 * the tracked item and close the dialog once its quest is ready. OnDisable clears associatedData,
 * so it must be assigned again before each showing.
 */
using System;
using strange.extensions.mediation.impl;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace RalveZa
{
	public class ConfirmDialogView : View
	{
		/// <summary>
		/// Assigned by whoever opens the dialog. ShowDialog waits until it is non-null, and
		/// OnDisable sets it back to null.
		/// </summary>
		public ConfirmDialogData associatedData;

		public UIWidget mainWindowWidget;
		public LocalizedLabel titleLabel;
		public LocalizedLabel subTitleLabel;
		public LocalizedLabel descriptionLabel;

		public UnitCollectionButtonView unitButtonView;
		public UnitCollectionButtonView unitButtonView2;
		public LocalizedLabel unitQuantityLabel;

		/// <summary>
		/// ShowDialog picks among these three heights. A gachaId wins over a unitId, and the plain
		/// height is used when neither is set.
		/// </summary>
		public int nonGachaWindowHeight = 1024;
		public int gachaWindowHeight = 1300;
		public int unitWindowHeight = 1100;
		public GameObject gachaInfoGo;
		public LocalizedLabel gachaCoinsLabel;
		public LocalizedLabel gachaCardsLabel;
		public LocalizedLabel gachaSensosLabel;
		public LocalizedLabel gachaRaresLabel;
		public LocalizedLabel gachaEpicsLabel;
		public UIGrid gachaCardEntrygrid;

		public BundledImageView bundledImageView;
		/// <summary>
		/// Indexed by the data's imageSlotCount. An index past the end leaves the image at whatever
		/// size it already has.
		/// </summary>
		public List<Vector2> imageSlotCountSizes;

		public LocalizedLabel buttonLabel;
		public BasicButtonWithCost actionButton;
		public LocalizedLabel buttonTimerLabel;
		public InputDetectable cancelInputDetectable;

		public LoadingIndicatorView loadingIndicator;
		/// <summary>
		/// This key is shown on the button while waiting for a completion signal. The error key
		/// below replaces it when that completion reports failure.
		/// </summary>
		public string loadingDialogLocalizedKey = "LOADING_DIALOGUE";
		public string loadingErrorLocalizedKey = "LOGIN_FB_CONNECT_ERROR_TITLE";
		public string freeCostLocalizationKey = "FREE";

		[AudioKeyHashProperty]
		public int closeDialogAudioKey;
		private UISoundPlayer soundPlayer;

		/// <summary>
		/// Seconds between the two quest refreshes that run on each refresh notification.
		/// </summary>
		public float delayForSecondRefresh = 3f;

		/// <summary>
		/// Cost container y offset used when the price stands alone. SetPrice and
		/// SetShopCardsOutOfStock move the container to yPosOfPriceWithText when a label shares the
		/// button.
		/// </summary>
		public float yPosOfPriceOnly = -74f;

		public float yPosOfPriceWithText = -104f;

		/// <summary>
		/// Non-empty only while subscribed to quest refreshes. OnDisable checks it to decide
		/// whether to unsubscribe.
		/// </summary>
		private string currentItemId = string.Empty;

		/// <summary>
		/// A non-empty value marks a unit shop card, which sends OnButtonClicked down the
		/// purchase-complete path.
		/// </summary>
		private string currentUnitId = string.Empty;

		private int currentUnitQuantity = 0;

		[Inject]
		public INavigationService navigationService { get; set; }

		[Inject]
		public ToggleHomeTappiVisibilitySignal toggleHomeTappiVisibilitySignal { get; set; }

		[Inject]
		public IBundledTexturesLibrary bundledTexturesLibrary { get; set; }

		[Inject]
		public IPurchaseService purchaseService { get; set; }

		[Inject]
		public IGachaInfoDataProvider gachaInfoDataProvider { get; set; }

		[Inject]
		public QuestServiceNotificationRefreshSignal questServiceNotificationRefreshSignal { get; set; }

		[Inject]
		public PurchaseCompleteSignal purchaseCompleteSignal { get; set; }
		
		[Inject]
		public IQuestService questService { get; set; }

		[Inject]
		public IEntityUpgradeService entityUpgradeService { get; set; }

		[Inject]
		public IRarityColorService rarityColorService { get; set; }

		[Inject]
		public IUnitInventoryService unitInventoryService { get; set; }
		
		[Inject]
		public ConfirmDialogSignal confirmDialogSignal {get; set;}
    
	    [Inject]
	    public ConfirmDialogCloseSignal confirmDialogCloseSignal {get; set;}
		
		/// <summary>
		/// Listeners are added here and removed in OnDisable, so a reused dialog does not stack
		/// handlers. The gacha grid and the image start hidden until ShowDialog decides whether
		/// they are needed.
		/// </summary>
		void OnEnable()
		{
			actionButton.onClickedSignal.AddListener(OnButtonClicked);
			cancelInputDetectable.inputClickSignal.AddListener(OnCancelClicked);
			if (gachaCardEntrygrid != null)
			{
				gachaCardEntrygrid.gameObject.SetActive(false);
			}
			if (bundledImageView != null)
			{
				bundledImageView.gameObject.SetActive(false);
			}
			StartCoroutine(ShowDialog());
		}
		
		void OnDisable()
		{
			actionButton.onClickedSignal.RemoveListener(OnButtonClicked);
			cancelInputDetectable.inputClickSignal.RemoveListener(OnCancelClicked);
			associatedData = null;
			if (!string.IsNullOrEmpty(currentItemId))
			{
				questServiceNotificationRefreshSignal.RemoveListener(OnQuestRefresh);
				currentItemId = string.Empty;
			}
		}
		
		IEnumerator ShowDialog()
		{
			// Polls once per frame until both the data and the injected navigation service exist;
			// nothing below runs before then.
			while (associatedData == null || navigationService == null)
			{
				yield return null;
			}
			
			// Resets the cost to the price-only position, because an earlier showing may have
			// moved it.
			actionButton.costContainer.transform.localPosition = new Vector3(0, yPosOfPriceOnly, 0);
			
			toggleHomeTappiVisibilitySignal.Dispatch(false);
			actionButton.SetButtonEnabled(true);
			
			// Initialize to associated data.
			ConfirmDialogData ad = associatedData;
			// Only dialogs tied to an item listen for quest refreshes.
			if (!string.IsNullOrEmpty(ad.itemId))
			{
				currentItemId = ad.itemId;
				questServiceNotificationRefreshSignal.AddListener(OnQuestRefresh);
			}
			// Without a callback the dialog is informational only and shows no action button.
			actionButton.gameObject.SetActive(ad.callback != null);
			
			SetLabelIfValid(ad.title, titleLabel);
			SetLabelIfValid(ad.subTitle, subTitleLabel);
			SetLabelIfValid(ad.description, descriptionLabel);
			
			bool isUnit = !string.IsNullOrEmpty(ad.unitId);
			unitButtonView.gameObject.SetActive(isUnit);
			unitButtonView2.gameObject.SetActive(isUnit);
			unitButtonView2.SetLevelContainerEnabled(false);
			unitQuantityLabel.gameObject.SetActive(isUnit);
			
			// Example: an empty gachaId with a unitId set gives unitWindowHeight, which is 1100 by
			// default.
			if (string.IsNullOrEmpty(ad.gachaId))
			{
				if (isUnit)
				{
					mainWindowWidget.height = unitWindowHeight;
				}
				else
				{
					mainWindowWidget.height = nonGachaWindowHeight;
				}
				subTitleLabel.gameObject.SetActive(false);
				descriptionLabel.gameObject.SetActive(true);
				gachaInfoGo.SetActive(false);
			}
			else
			{
				mainWindowWidget.height = gachaWindowHeight;
				subTitleLabel.gameObject.SetActive(true);
				descriptionLabel.gameObject.SetActive(false);
				gachaInfoGo.SetActive(true);
				SetGachaInfo(ad.gachaId);
			}
			
			// When a price is given, SetPrice decides the button label instead.
			if (ad.price == null) {
				SetLabelIfValid(ad.buttonText, buttonLabel);
			}

			if (ad.imageId != null)
			{
				bundledImageView.gameObject.SetActive(true);
				bundledImageView.SetImage(ad.imageId, bundledTexturesLibrary);

				// Guard: an imageSlotCount of 2 needs at least three entries in
				// imageSlotCountSizes.
				if (imageSlotCountSizes.Count > ad.imageSlotCount) {
					Vector2 sizeVec = imageSlotCountSizes[ad.imageSlotCount];
					bundledImageView.image.width  = (int)sizeVec[0];
					bundledImageView.image.height = (int)sizeVec[1];
				}
			}
			if (isUnit)
			{
				currentUnitId       = ad.unitId;
				currentUnitQuantity = ad.unitQuantity;
				SetUnitInfo(ad.unitId, ad.unitQuantity);
			}
			else {
				currentUnitId = string.Empty;
			}
			
			if (ad.price != null) {
				SetPrice(ad.price, ad.buttonText);
				if (ad.outOfStock) {
					SetShopCardsOutOfStock ();
				}
			}
			else {
				actionButton.SetButtonEnabled(true);
				actionButton.SetCostVisible(false);
			}

			if (ad.buttonTimerText != null) {
				buttonTimerLabel.gameObject.SetActive(true);
				buttonTimerLabel.SetLabel(ad.buttonTimerText);
			}
			else {	
				buttonTimerLabel.gameObject.SetActive(false);
			}
			
			// The sound player is added lazily here; CloseDialog depends on it already being set.
			if (soundPlayer == null)
			{
				soundPlayer = GameObjectUtil.GetAndAddIfMissingComponent<UISoundPlayer>(gameObject);
			}

			confirmDialogSignal.Dispatch();
		}
		
		/// <summary>
		/// Colours, enables and fills the cost part of the action button from a map of currency id
		/// to amount. For in-game currency it shows the amount, with buttonText above it when one
		/// is given. For real currency it hides the label and shows buttonText as the cost when
		/// present, otherwise the amount.
		/// </summary>
		private void SetPrice(Dictionary<string, int> price, string buttonText)
		{
			bool canAfford = purchaseService.ValidatePayment(price);
			bool isFree = purchaseService.IsFree(price);
			bool isReal = purchaseService.IsRealCurrency (price);

			Color costColor = canAfford ? Color.white : Color.red;
			actionButton.costLabel.SetColor(costColor);
			actionButton.isSilent = true;
			actionButton.SetButtonEnabled(canAfford);

			if (isReal == false) {
				if (string.IsNullOrEmpty(buttonText) == false) {
					buttonLabel.SetLabel (buttonText);
					buttonLabel.gameObject.SetActive (true);

					actionButton.costContainer.transform.localPosition = 
						new Vector3 (0, yPosOfPriceWithText, 0);
				}
				else {
					buttonLabel.gameObject.SetActive (false);
				}

				actionButton.SetCostContent(price, canAfford, isFree);
		
			}
			else {
				buttonLabel.localizedText = " ";
				buttonLabel.gameObject.SetActive (false);

				if (!string.IsNullOrEmpty (buttonText)) {
					actionButton.SetRealCostContent (buttonText);
				} else {
					actionButton.SetCostContent (price, canAfford, isFree);
				}
			}

			// Only entries with a positive amount count here. A hard-currency cost switches the
			// button to the Alternate skin.
			if ((string)CurrencyType.GetTypeById (price.Where(kv => kv.Value > 0 ).FirstOrDefault().Key) == (string)CurrencyType.CURRENCY_HARD) {
				actionButton.skinType = BasicButtonView.SkinType.Alternate;
			}
			else {
				actionButton.skinType = BasicButtonView.SkinType.Default;
			}
			actionButton.SetCostVisible(true);
		}
		
		/// <summary>
		/// Refreshes at once, then again after delayForSecondRefresh seconds (3 by default).
		/// </summary>
		private void OnQuestRefresh()
		{
			StartCoroutine(RefreshQuestSequence());
		}
		
		private IEnumerator RefreshQuestSequence()
		{
			QuestRefresh();
			yield return new WaitForSeconds(delayForSecondRefresh);
			QuestRefresh();
		}

		/// <summary>
		/// Scans the gacha quests for the one matching currentItemId and reprices the button from
		/// that quest's price, with no label text. It closes the dialog when that quest reaches the
		/// ready state.
		/// </summary>
		private void QuestRefresh()
		{
			List<QuestVO> gachaQuests = questService.GachaQuests();
			foreach (QuestVO quest in gachaQuests)
			{
				if (quest.item_id == currentItemId)
				{
					SetPrice(quest.price, string.Empty);
					Logger.Error(quest.price.ToString());
					Logger.Error(quest.state.ToString());
					// If the state is ready, close and let the modal policy get rid of it.
					if (quest.state == QuestConstants.QUEST_STATE_READY)
					{
						CloseDialog();
					}
				}
			}
		}
		
		/// <summary>
		/// A null or empty text hides the label instead of showing blank text.
		/// </summary>
		private void SetLabelIfValid(string text, LocalizedLabel label)
		{
			if (!string.IsNullOrEmpty(text))
			{
				label.gameObject.SetActive(true);
				label.SetLabel(text);	
			}
			else {
				label.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Linear search by id. When nothing matches it logs an error and returns a default
		/// GachaInfoVO, so SetGachaInfo can still fill the labels.
		/// </summary>
		private GachaInfoVO GetGachaInfo(string gachaId)
		{
			List<GachaInfoVO> allGachaData = gachaInfoDataProvider.gachaData;
			foreach (GachaInfoVO gachaVO in allGachaData)
			{
				if (gachaVO.id == gachaId)
				{
					return gachaVO;
				}
			}

			Logger.Error("No Gacha data found!");
			return new GachaInfoVO();
		}
		
		private void SetGachaInfo(string gachaId)
		{
			GachaInfoVO gachaVO = GetGachaInfo(gachaId);
			SetGachaLabel(gachaCoinsLabel, gachaVO.coins);
			SetGachaLabel(gachaCardsLabel, gachaVO.cards);
			SetGachaLabel(gachaSensosLabel, gachaVO.sensos);
			SetGachaLabel(gachaRaresLabel, gachaVO.rares);
			SetGachaLabel(gachaEpicsLabel, gachaVO.epics);
			// Asks the grid to lay out its entries again after the labels have changed.
			gachaCardEntrygrid.repositionNow = true;
			gachaCardEntrygrid.gameObject.SetActive(true);
		}
		
		/// <summary>
		/// Gives both unit buttons the same data; a quantity of 3 shows "x3". Owned-skin counts,
		/// skins needed and rarity colours are filled only when an upgrade level is found for the
		/// class.
		/// </summary>
		private void SetUnitInfo(string unitClassId, int unitQuantity)
		{
			unitQuantityLabel.SetLabel("x" + unitQuantity);
			unitButtonView.gameObject.SetActive(true);
			unitButtonView2.gameObject.SetActive(true);

			EntityUpgrade upgrade = entityUpgradeService.GetCurrentUpgradeLevelForClass(unitClassId);
			UnitCollectionButtonData data = new UnitCollectionButtonData();
			data.entityUpgrade = upgrade;
			data.upgradeAvailability = UpgradeAvailabityStatus.AVAILABLE;
			data.isLocked = false;
			data.isInShop = true;

			if (upgrade != null) {
				data.numberOfUnitSkinsOwned = unitInventoryService.NumberOfUnitSkinsOwned(data.entityUpgrade.skinId);
				data.numberOfUnitSkinsRequiredForNextUpgrade = entityUpgradeService.GetNumberOfSkinsRequiredForNextUpgrade(data.entityUpgrade.classId);
				data.rarityColors = rarityColorService.GetRarityColors(upgrade.rarityId);
			}

			unitButtonView.UpdateValues(data);
			unitButtonView2.UpdateValues(data);
		}
		
		/// <summary>
		/// Positive values are shown and their label is activated. Zero or a negative value shows
		/// "-" and leaves the label's active state as it was.
		/// </summary>
		private void SetGachaLabel(LocalizedLabel label, int value)
		{
			if (value > 0)
			{
				label.gameObject.SetActive(true);
				label.SetLabel(value.ToString());
			}
			else
			{
				label.SetLabel("-");
			}
		}
		
		/**
		 * Handle the closing of the dialog and dispatch the callback
		 */
		private void OnButtonClicked(BasicButtonView button)
		{
			UnitCollectionShopInfoView ucsiv = unitButtonView2.shopView;

			// When the price is not affordable, the check below only chooses the message and the
			// button sound; the branching after it runs either way.
			if (associatedData == null)
			{
				Logger.Error("Confirm Dialog Data missing!");
				return;
			}
			if (button == actionButton)
			{
				bool canAfford = purchaseService.ValidatePayment(associatedData.price) ;
				if (!canAfford)
				{
					purchaseService.ShowInsufficientFundsMessage(associatedData.price);
				}
				actionButton.PlayButtonSoundWithSufficientFunds(canAfford);
			}

			if (!string.IsNullOrEmpty(currentUnitId)) {
				// If we're dealing with a shopcard, wait for the purchase to complete, and then play the
				// unlock animation and reset the panel.
				purchaseCompleteSignal.AddOnce(OnPurchaseComplete);
				// Stays disabled until OnPurchaseComplete re-enables it for a next card.
				actionButton.SetButtonEnabled (false);
			}
			else if (associatedData.waitForCompletionSignal != null)
			{
				loadingIndicator.gameObject.SetActive(true);
				buttonLabel.SetLabel(loadingDialogLocalizedKey);
				actionButton.SetCostVisible(false);
				actionButton.SetButtonEnabled(false);
				// The completion signal calls Cleanup with a success flag, and Cleanup removes
				// this listener.
				associatedData.waitForCompletionSignal.AddListener(Cleanup);
			}
			else
			{
				CloseDialog();
			}
			
			// The callback runs after the branch above, so in the plain case the modal view has
			// already been popped.
			if (associatedData.callback != null) {
				// Fire the user's callback.
				associatedData.callback(this);
			}
		}

		/// <summary>
		/// On success, plays the buy animation, then refreshes the unit cards and advances the shop
		/// card. PlayerPrefs hold parallel comma-separated lists of card skin ids, current product
		/// ids and availability flags, matched by index. The next product is the variant whose
		/// prerequisite_entry metadata names the current product. If there is none, the card is
		/// marked out of stock with flag "N"; otherwise the product list is updated and the button
		/// is repriced and re-enabled.
		/// </summary>
		void OnPurchaseComplete(List<ItemVO> items, bool success) {
			if (success) {
				// Play the unboxing animation of the newly acquired unit.
				UnitCollectionShopInfoView ucsiv = unitButtonView2.shopView;
				PremadeTweenPresentableView ptpv = ucsiv.buyPresentable as PremadeTweenPresentableView;
				ptpv.PlayAsync ().Then (() => {
					SetUnitInfo (currentUnitId, currentUnitQuantity);

					// Only the first purchased item is used to locate the shop card.
					string skinId = items [0].template_id;
					string currentCardProductId;
					List<string> currentCardProductList = PlayerPrefsString.GetValueSafe (PlayerPrefsString.SHOP_CURRENT_CARDPRODUCTS.key).Split (',').ToList ();
					List<string> currentShopCardList = PlayerPrefsString.GetValueSafe (PlayerPrefsString.SHOP_CURRENT_CARDS.key).Split (',').ToList ();
					int indexOfShopCard = currentShopCardList.FindIndex (s => s.Equals (skinId));

					currentCardProductId = currentCardProductList [indexOfShopCard];
					if (!string.IsNullOrEmpty (currentCardProductId)) {

						ProductEntryVO nextShopCard = ShopMenuMediator.shopCardVariants [skinId]
							.Where (card => card.metadata.ContainsKey ("prerequisite_entry") && card.metadata ["prerequisite_entry"] == currentCardProductId).FirstOrDefault ();

						//There is no next card; out of cards.
						if (nextShopCard == null) {
							SetShopCardsOutOfStock ();

							List<string> currentCardProductAvailabilityList = PlayerPrefsString.GetValueSafe (PlayerPrefsString.SHOP_CURRENT_CARDPRODUCT_AVAILABILITY.key).Split (',').ToList ();
							currentCardProductAvailabilityList [indexOfShopCard] = "N";

							PlayerPrefs.SetString (PlayerPrefsString.SHOP_CURRENT_CARDPRODUCT_AVAILABILITY.key, string.Join (",", currentCardProductAvailabilityList.ToArray ()));
						} else {
							
							currentCardProductList [indexOfShopCard] = nextShopCard.id;

							int productIndex = ShopMenuMediator.shopCardVariants[skinId].Count;
							// Reads the number after the last underscore of the new product id.
							int.TryParse (currentCardProductList [indexOfShopCard].Split ('_').ToList ().Last (), out productIndex);
							// Example: 5 variants and a product id ending in "_3" gives 5 - 3 + 1
							// = 3 for the label.
							SetPrice (nextShopCard.price, Localization.Format ("INDIVIDUAL_CARD_UI_COPY_3", (ShopMenuMediator.shopCardVariants[skinId].Count - productIndex + 1).ToString ()));
							actionButton.SetButtonEnabled (true);
						}

						PlayerPrefs.SetString (PlayerPrefsString.SHOP_CURRENT_CARDPRODUCTS.key, string.Join (",", currentCardProductList.ToArray ()));
					}
				});
			}
		}

		/// <summary>
		/// Shows the out-of-stock text over the cost and disables the button. ShowDialog calls this
		/// for outOfStock data, and OnPurchaseComplete calls it when no next card exists.
		/// </summary>
		public void SetShopCardsOutOfStock ()
		{
			buttonLabel.SetLabel ("INDIVIDUAL_CARD_UI_COPY_1");
			buttonLabel.gameObject.SetActive (true);

			actionButton.costContainer.transform.localPosition = new Vector3 (0, yPosOfPriceWithText, 0);
			actionButton.SetButtonEnabled (false);
		}

		void OnCancelClicked(InputDetectable input)
		{
			// Cancel counts as a successful completion, so it simply closes the dialog.
			Cleanup(true);
		}
		
		/// <summary>
		/// Reached from the completion signal or from cancel. True closes the dialog. False shows
		/// the error key and the loading indicator, then rebuilds the dialog through Retry.
		/// </summary>
		public void Cleanup(bool success)
		{
			if (associatedData.waitForCompletionSignal != null)
			{
				associatedData.waitForCompletionSignal.RemoveListener(Cleanup);
			}

			if (success)
			{
				CloseDialog();
			}
			else
			{
				buttonLabel.SetLabel(loadingErrorLocalizedKey);
				loadingIndicator.gameObject.SetActive(true);
				StartCoroutine(Retry());
			}
		}
		
		/// <summary>
		/// Waits two seconds, then reruns ShowDialog on the same associatedData.
		/// </summary>
		private IEnumerator Retry()
		{
			yield return new WaitForSeconds(2f);
			StartCoroutine(ShowDialog());
		}
		
		/// <summary>
		/// Restores the home visibility that ShowDialog turned off, announces the close, then pops
		/// the modal view.
		/// </summary>
		private void CloseDialog()
		{
			buttonLabel.localizedText = " ";
			loadingIndicator.gameObject.SetActive(false);
			soundPlayer.PlaySound(closeDialogAudioKey);
			toggleHomeTappiVisibilitySignal.Dispatch(true);
			confirmDialogCloseSignal.Dispatch();
			navigationService.PopModalView();
		}
	}
}
