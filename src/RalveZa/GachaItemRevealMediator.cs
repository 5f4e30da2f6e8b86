/*
 * Drives the gacha box screen. It loads the "gacha" product entries, keeps a list of selectable
 * ids on the view and wires the buy button to the selected one. It counts the owned boxes of that
 * id from the inventory cache, and a press-and-release on the box sends an open request to the
 * server. The response fills the reveal view with the skin or superpowers won and updates the
 * cache. The current index on the view, `isBoxTappable`, `hasBoxBeenTapped`,
 * `view.isOpeningInProgress` and the back-button flag together gate input while an opening runs,
 * and failure or timeout paths restore them.
 */
namespace RalveZa {
    using System;
    using System.Linq;
    using System.Collections;
    using System.Collections.Generic;
    using System.Text.RegularExpressions;
    using UnityEngine;

    public class GachaItemRevealMediator : ListenerMediator, IRewardsHandler {

        #region Injection

        [Inject]
        public GachaItemRevealView view { get; set; }

        [Inject]
        public INavigationService navigationService { get; set; }

        [Inject]
        public IProductService productService { get; set; }

        [Inject]
        public IPurchaseService purchaseService { get; set; }

        [Inject]
        public IUnitDataProvider unitData { get; set; }

        [Inject]
        public IBundledTexturesLibrary bundledTexturesLibrary { get; set; }

        [Inject]
        public PurchaseButtonEnabledSignal purchaseButtonEnabledSignal { get; set; }

        [Inject]
        public PurchaseCompleteSignal purchaseCompleteSignal { get; set; }

        [Inject]
        public ITravelTrailsService trailsService { get; set; }

        [Inject]
        public INetworkService networkService { get; set; }

        [Inject]
        public ISuperPowersService superPowersService { get; set; }

        [Inject]
        public IInventoryService inventoryService { get; set; }

        #endregion Injection

        /// <summary>
        /// Time.time when the last open request started, or 0 once a response or failure has ended
        /// that flow; read by the timeout coroutine.
        /// </summary>
        private float timeGachaOpenInitiated = 0f;
        private const float GACHA_TIMEOUT_DURATION = 6f;

        /// <summary>
        /// Price of the entry last wired to the buy button, kept so affordability can be rechecked
        /// after a box is opened.
        /// </summary>
        private Dictionary<string, int> gachaPrice;

        /// <summary>
        /// Gacha ID -> Product entry
        /// </summary>
        private Dictionary<string, ProductEntryVO> availableGachas = new Dictionary<string, ProductEntryVO>();

        /// <summary>
        /// Unity MonoBehavior lifecycle method intended to run code on initialization. This will be fired once turbo
        /// config files have been loaded. Put any code here that needs to use turbo config properties as this
        /// CANNOT be done in Awake().
        /// </summary>
        protected override void OnConfigReady() {
            // Buy buttons start hidden and only reappear in SetupPurchaseButton once the
            // asynchronous product request has answered.
            view.Reset();
            view.parentView.SetBuyButtonsActive(false, false);
            view.SetArrowVisibility(true);
            SetupBuyButton();
            view.ShowGachaBox();
            UpdateGachaCount();
        }

        private void SetupBuyButton() {
            productService.RequestProductEntry(null, "gacha", OnGachaEntriesReceived);
        }

        /// <summary>
        /// A failed or empty response leaves the buy button as it was.
        /// </summary>
        private void OnGachaEntriesReceived(GetProductEntryResponseVO productResponse, bool success) {
            if (!success || productResponse == null || productResponse.items == null) {
                return;
            }
            // The list is rebuilt on each response, so ids are ordered as the server returns them
            // and the current index points into this new list.
            view.gacha_ids = new List<string>();
            // Filter out product entries for gacha specials and dupe
            foreach(var entry in productResponse.items) {
                // Entries whose id holds "_x", digits and "_" (any case), such as "box_x5_a", are
                // left out of the selectable ids and the lookup table.
                var match = Regex.Match(entry.id, @"_x[0-9]+_", RegexOptions.IgnoreCase);
                if (!match.Success) {
                    view.gacha_ids.Add(entry.id);
                }
            }

            foreach (var entry in productResponse.items) {
                // Only the entry matching the currently selected id gets the buy button; the
                // others are just recorded for later switching.
                if(entry.id == view.gacha_ids[view.currentGachaIndex])
                {
                    SetupPurchaseButton(entry, 1);
                }

                foreach(var gachaId in view.gacha_ids) {
                    if(entry.id == gachaId) {
                        // The first entry seen for an id is kept; later duplicates are ignored, so
                        // switching always uses that first entry.
                        if (!availableGachas.ContainsKey(gachaId)) {
                            availableGachas.Add(entry.id, entry);
                        }
                    }
                }
            }
        }

        private void SetupPurchaseButton(ProductEntryVO vo, int quantity) {
            // Affordability is computed once here and passed to the cost display, so the button
            // reflects funds at the moment of selection.
            view.hasSufficientFunds = purchaseService.ValidatePayment(vo.price);
            gachaPrice = vo.price;

            view.buyButton.purchaseButton.SetCostContent(vo.price, view.hasSufficientFunds);
            var purchaseEntryData = new PurchaseEntryData(vo.id, vo.product_records, vo.price, quantity);
            purchaseEntryData.rewardsHandler = this;
            view.buyButton.purchaseEntryData = purchaseEntryData;

            // Announces which product id the enabled button now belongs to.
            purchaseButtonEnabledSignal.Dispatch(vo.id);

            view.gachaNameLabel.SetLabel(vo.name);
            view.gachaDescriptionLabel.SetLabel(vo.description);

            view.parentView.SetBuyButtonsActive(true);
        }

        /// <summary>
        /// Register event listeners. Turbo Config files are guaranteed to be loaded BEFORE this method is called, but
        /// otherwise there are no order of operation guarantees relative to execution lifecycle. You should probably
        /// use the Awake() lifecycle method instead however as some services may have a dependency on being loaded
        /// first by the container.
        /// </summary>
        protected override void RegisterListeners() {
            base.RegisterListeners();
            RegisterListener(purchaseCompleteSignal, OnPurchaseComplete);

            // The collect detector and the arrow controls are optional on the view, so listeners
            // are added only when they exist; the box detector is required.
            if(view.rewardCollectInputDetectable != null) {
                RegisterListener(view.rewardCollectInputDetectable.inputClickSignal, view.OnEndBoxOpen);
            }
            RegisterListener(view.inputDetectable.inputDownSignal, OnBoxTapped);
            RegisterListener(view.inputDetectable.inputReleaseSignal, OnBoxReleased);

            if(view.nextGacha != null) {
                RegisterListener(view.nextGacha.inputClickSignal, OnNextGacha);
            }
            if(view.prevGacha != null) {
                RegisterListener(view.prevGacha.inputClickSignal, OnPrevGacha);
            }
        }

        private void OnNextGacha(InputDetectable input) {
            StartCoroutine(OnChangeGacha(1));
        }

        private void OnPrevGacha(InputDetectable input) {
            StartCoroutine(OnChangeGacha(-1));
        }

        /// <summary>
        /// Steps the selection by +1 or −1 with wrap-around, plays the move tweens, swaps the box
        /// colour halfway, then rewires the buy button.
        /// </summary>
        private IEnumerator OnChangeGacha(int change) {
            view.currentGachaIndex += change;
            // C# keeps the dividend's sign, so with 3 ids going back from 0 gives -1 % 3 = -1, and
            // the loop below adds 3 to reach 2.
            view.currentGachaIndex = view.currentGachaIndex % view.gacha_ids.Count();
            while(view.currentGachaIndex < 0) {
                view.currentGachaIndex += view.gacha_ids.Count();
            }
            // Arrows and buy buttons stay hidden for the whole move, so the selection can't be
            // changed or bought mid-animation.
            view.SetArrowVisibility(false);
            view.parentView.SetBuyButtonsActive(false, true);

            float longestDuration = 0f;
            foreach(var tweener in view.gachaMoveTweeners) {
                tweener.enabled = true; 
                // Forward tweens start from 0 for "next" and reverse tweens start from 1 for
                // "previous", so the box moves in the matching direction.
                if(change > 0) {
                    tweener.tweenFactor = 0f;
                    tweener.PlayForward();
                } else {
                    tweener.tweenFactor = 1f;
                    tweener.PlayReverse();
                }
                if(tweener.duration > longestDuration) {
                    longestDuration = tweener.duration;
                }
            }

            // The wait is split around the count and colour update so they change at the midpoint
            // of the longest tween.
            yield return new WaitForSeconds(longestDuration / 2f);
            // Passing true resets the box animation when the newly selected id has no owned boxes.
            UpdateGachaCount(true);
            // Ids beyond the configured colour list fall back to white.
            if(view.gacha_colors.Count() > view.currentGachaIndex) {
                view.boxMaterial.SetColor("_Color", view.gacha_colors[view.currentGachaIndex]);
            } else {
                view.boxMaterial.SetColor("_Color", Color.white);
            }
            yield return new WaitForSeconds(longestDuration / 2f);

            view.SetArrowVisibility(true);            
            view.parentView.SetBuyButtonsActive(true, true);
            foreach(var tweener in view.gachaMoveTweeners) {
                tweener.enabled = false;
            }
            // Relies on the selected id having been stored in availableGachas by
            // OnGachaEntriesReceived.
            SetupPurchaseButton(availableGachas[view.gacha_ids[view.currentGachaIndex]], 1);
            yield return null;
        }

        /// <summary>
        /// Counts gacha-tagged inventory items whose template id is a substring of the selected
        /// gacha id, then updates the box animation, tappability and count sign.
        /// </summary>
        private void UpdateGachaCount(bool resetIfZero = false) {
            string[] tagIds = { InventoryCategory.GACHA.id };
            List<ItemVO> items = inventoryService.GetItemsByTagId(tagIds);
            var numGachas = 0;
            foreach(var item in items) {
                if(view.gacha_ids[view.currentGachaIndex].Contains(item.template_id)) {
                    numGachas++;
                }
            }
            view.numOwnedGachas = numGachas;
            if(numGachas > 0) {
                view.boxAnimator.ResetTrigger("reset");
                view.boxAnimator.SetTrigger("gacha-owned");
                isBoxTappable = true;
            } 
            else {
                // Without resetIfZero a box already in its owned state keeps that state when the
                // count drops to zero; only tapping is disabled.
                if(resetIfZero) {
                    view.boxAnimator.ResetTrigger("gacha-owned");
                    view.boxAnimator.SetTrigger("reset");                    
                }
                isBoxTappable = false;
            }
            // Counts 0–9 load their own digit texture, such as "gacha_count_3"; ten or more all
            // use "gacha_count_x".
            string countTxtureStr = "gacha_count_" + (numGachas < 10 ? numGachas.ToString() : "x");
            bundledTexturesLibrary.LoadTexture(
                countTxtureStr,
                BundledTextureLibraryType.Generic,
                delegate (Texture2D sideKickTexture) {
                    view.boxSignMaterial.SetTexture("_MainTex", sideKickTexture);
                }
            );
        }

        #region IRewardsHandler implementation

        private bool purchaseInProgress = false;

        private void OnPurchaseComplete(List<ItemVO> items, bool success) {
            // Purchased boxes are added to the local cache first so the recount sees them straight
            // away.
            inventoryService.AddItemsToCache(items);
            UpdateGachaCount();

            if (!purchaseInProgress) return;
        }

        /// <summary>
        /// This method is called when a purchase has completed. Always remember to remove / update any relevant local
        /// data e.g. if a player sells an item or presses a gacha box this will need updating as we can't rely on
        /// turbo's event streaming to kick in reliably.
        /// </summary>
        /// <param name="itemId">The id of item that was associated with this purchase</param>
        /// <param name="itemQuantity">The quantity of items for this purchase</param>
        public void HandleRewards(string itemId, long itemQuantity) {
            Logger.Log("Purchase complete!");
        }

        #endregion IRewardsHandler implementation

        private bool isBoxTappable = false;
        private bool hasBoxBeenTapped = false;

        /// <summary>
        /// Opening begins on press: the first matching owned box is sent to the server, and the
        /// release handler then locks the screen.
        /// </summary>
        private void OnBoxTapped(InputDetectable input) {
            string[] tagIds = { InventoryCategory.GACHA.id };
            List<ItemVO> items = inventoryService.GetItemsByTagId(tagIds);
            List<ItemVO> itemsToOpen = new List<ItemVO>();
            foreach(var item in items) {
                if(view.gacha_ids[view.currentGachaIndex].Contains(item.template_id)) {
                    itemsToOpen.Add(item);
                }
            }
            // The inventory is scanned before this guard, so a press that is rejected still costs
            // one cache query.
            if(!isBoxTappable || itemsToOpen.Count == 0 || view.isOpeningInProgress) return;
            view.SetArrowVisibility(false);

            view.boxAnimator.SetTrigger("box-pressed");
            view.PlayBoxPressedSound();
            OpenGacha(itemsToOpen[0]);
            // Marks that a press actually started an opening, so only its paired release runs the
            // release handler.
            hasBoxBeenTapped = true;
        }

        private void OnBoxReleased(InputDetectable input) {
            // A release without an accepted press, or during an opening, is ignored.
            if(!isBoxTappable || view.isOpeningInProgress || !hasBoxBeenTapped) return;

            view.boxAnimator.SetTrigger("box-released");
            view.isOpeningInProgress = true;
            hasBoxBeenTapped = false;

            // prevent accidental back out
            navigationService.backButtonCommandEnabled = false;
        }

        /// <summary>
        /// Hides the buy buttons, stamps the start time for the timeout and sends the open request
        /// with success and failure callbacks.
        /// </summary>
        private void OpenGacha(ItemVO gachaVO) {
            view.parentView.SetBuyButtonsActive(false, true);
            timeGachaOpenInitiated = Time.time;
            StartCoroutine(HandleGachaTimeout());

            GachaRequestVO request = new GachaRequestVO(gachaVO.item_id);

            // Optimistically remove gacha
            List<string> ids = new List<string>();
            ids.Add(gachaVO.item_id);
            // The box leaves the cache before the server answers so it can't be counted or tapped
            // again in the meantime; a failed request puts it back.
            inventoryService.RemoveInventoryItemsById(ids);
            
            request.onSuccess = delegate(GachaResponseVO responseVO) {
                List<string> openedIds = new List<string>();
                openedIds.Add(gachaVO.item_id);
                inventoryService.RemoveInventoryItemsById(openedIds);
                HandleGachaResponse(responseVO);
            };

            request.onFailure = delegate(GachaResponseVO responseVO) {
                // Failure puts the box back, clears the opening state and restores the controls.
                string message = (responseVO.return_info != null) ? responseVO.return_info : responseVO.error;
                Logger.Error(message);
                inventoryService.AddItemToCache(gachaVO);
                timeGachaOpenInitiated = 0;
                hasBoxBeenTapped = false;
                view.isOpeningInProgress = false;
                navigationService.backButtonCommandEnabled = true;
                view.SetArrowVisibility(true);
                view.parentView.SetBuyButtonsActive(true, true);
                // Recounts with resetIfZero so the box leaves its owned state if the restored item
                // still doesn't make the count positive.
                UpdateGachaCount(true);
            };

            networkService.ExecuteRequest<GachaResponseVO>(request);
        }

        /// <summary>
        /// Lays out each reward item on the reveal view, then pushes all returned items into the
        /// cache and refreshes the buy button's affordability.
        /// </summary>
        private void HandleGachaResponse(GachaResponseVO response) {
            view.boxAnimator.SetTrigger("gacha-ready");
            view.ClearSuperPowers();
            int currentSuperPower = 0;
            // Clearing the stamp marks the opening as answered for the timeout check.
            timeGachaOpenInitiated = 0;

            foreach (ItemVO item in response.inventory_items) {
                if (item.template_id.Contains(InventoryCategory.UNITSKIN.id) || item.template_id.Contains(InventoryCategory.UNITSENSOSKIN.id)) {
                    view.SetUnit(unitData.skinVisualLookup[item.template_id]);

                    // A skin with an empty item_id was not granted as an item; the response's
                    // currency balance is applied instead of adding it to the cache.
                    bool convertToCurrency = string.IsNullOrEmpty(item.item_id);
                    if (convertToCurrency) {
                        trailsService.SetUpdateBalance(response.currency_balance);
                    } else {
                        inventoryService.AddItemToCache(item);
                    }

                    // The view's opening coroutine calls OnUpdateCount when it ends, which
                    // restores back navigation and recounts.
                    StartCoroutine(view.OpenBoxCoroutine(convertToCurrency, OnUpdateCount));
                }

                if (item.template_id.Contains(InventoryCategory.SUPERPOWER.id)) {
                    view.unitNameLabel.gameObject.SetActive(false);
                    SuperPowerComponentVO superPowerVO = superPowersService.GetSuperPowerComponentInfo(item.template_id);
                    // Superpowers fill cells in response order, one cell per superpower item,
                    // starting from cell 0 after ClearSuperPowers.
                    view.superpowerCells[currentSuperPower].InitWithComponent(superPowerVO, bundledTexturesLibrary);
                    view.superpowerCells[currentSuperPower].SetCost(superPowersService.GetSuperPowerActivationCost(superPowerVO.id));
                    view.superpowerCells[currentSuperPower].gameObject.SetActive(true);
                    currentSuperPower++;

                    // For superpowers the opening animation starts only when a superpower is the
                    // last item in the list; earlier ones only fill cells.
                    if(response.inventory_items.IndexOf(item) == response.inventory_items.Count - 1) {
                        StartCoroutine(view.OpenBoxCoroutine(false, OnUpdateCount));
                    }
                }

                // Items tagged "converted" are also shown in the conversion reward slot, alongside
                // any skin or superpower handling.
                if(item.tag_ids.Contains("converted")) {
                    view.conversionReward.SetRewardByItem(item);
                }
            }

            inventoryService.AddItemsToCache(response.inventory_items);
            inventoryService.AddItemsToCache(response.updated_inventory_items);

            purchaseInProgress = false;
            // Rechecks funds against the stored price, since the response may have changed the
            // balance.
            view.hasSufficientFunds = purchaseService.ValidatePayment(gachaPrice);
            view.buyButton.purchaseButton.SetCostContent(gachaPrice, view.hasSufficientFunds);
        }

        /// <summary>
        /// Re-enables back navigation if the screen is still locked long after an open began.
        /// </summary>
        private IEnumerator HandleGachaTimeout() {
            yield return new WaitForSeconds(GACHA_TIMEOUT_DURATION);

            // The check fails only when a later open reset the stamp: a first open at 10s and a
            // second at 13s give 16 − 13 = 3 when the first coroutine wakes, so it does nothing.
            if (Time.time - timeGachaOpenInitiated >= GACHA_TIMEOUT_DURATION) {
                Logger.Warn("Gacha timeout reached, restoring back button to prevent soft lock.");

                // Reset timeGachaOpenInitiated, we know the flow is bugged and recovered by restoring back buttons
                timeGachaOpenInitiated = 0;
                navigationService.backButtonCommandEnabled = true; // just in case player can't leave the screen
            }
        }

        #region Utility Methods

        /// <summary>
        /// Completion callback handed to the view's opening coroutine.
        /// </summary>
        private void OnUpdateCount() {
            navigationService.backButtonCommandEnabled = true;
            UpdateGachaCount();
        }

        #endregion Utility Methods

    }
}
