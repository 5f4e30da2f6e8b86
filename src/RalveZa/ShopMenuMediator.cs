/*
 * Loads and refreshes the shop catalog for its view. On config load it either reuses the three
 * daily card tags saved in PlayerPrefs or draws new ones for the player's PvP tier. It then asks
 * the product service for the fixed shop tags plus those card tags. The response is grouped into
 * headers in the order given by the sorting data, with each card slot resolved to one product
 * variant through parallel PlayerPrefs lists, and handed to the view. The initialized flag decides
 * whether presenting shows the items or the loading indicator.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using System;


namespace RalveZa
{
    public class ShopMenuMediator : ListenerMediator
    {
        public static string SHOP_CURRENCY_HARD_TAG = "shop_currency_hard";

        [Inject]
        public ShopMenuView view { get; set; }

        [Inject]
        public IShopCardsDataProvider shopCardsDataProvider { get; set; }

        /// <summary>
        /// Maps each card tag to every product variant carrying that tag, rebuilt on each catalog
        /// response. It is static so item cells can count the variants of their card.
        /// </summary>
        public static Dictionary<string, List<ProductEntryVO>> shopCardVariants = new Dictionary<string, List<ProductEntryVO>>();

        [Inject]
        public IProductService productService { get; set; }

        [Inject]
        public IUserModel userModel { get; set; }

        private AudioInfoVO currencySpendAudioInfo;

        [Inject]
        public PurchaseCompleteSignal purchaseCompleteSignal { get; set; }

        [Inject]
        public RefreshShopSignal refreshShopSignal { get; set; }

        [Inject]
        public IUnitSortingDataProvider unitSorting { get; set; }

        [Inject]
        public IAudioService audioService { get; set; }

        [Inject]
        public IIAPService iapService { get; set; }

        [Inject]
        public IEntityUpgradeService entityUpgradeService { get; set; }

        /// <summary>
        /// True only between a handled catalog response and the next config load, shop refresh or
        /// unit-skin purchase.
        /// </summary>
        bool initialized = false;

        protected override void OnConfigReady()
        {
            base.OnConfigReady();

			initialized = false;

            // check card timer
            string endTimePref = PlayerPrefsString.GetValueSafe(PlayerPrefsString.SHOP_RESTART_TIME.key);
            string storedCardsPref = PlayerPrefsString.GetValueSafe(PlayerPrefsString.SHOP_CURRENT_CARDS.key);

            // If either pref is missing, there is no saved daily set, so new cards are drawn.
            if (string.IsNullOrEmpty(endTimePref) || string.IsNullOrEmpty(storedCardsPref))
            {
                RefreshCards();
            }
            else
            {
                DateTime endTime;

                bool parsed = DateTime.TryParse(endTimePref, out endTime);
                if (parsed)
                {
                    // A saved set is valid for the server day it was drawn on. SaveCardsLocally
                    // stores the next midnight, so a set drawn on day D stores D+1, which equals
                    // today's date plus one only while the server date is still D.
                    var dateDiff = endTime.Date == view.serverTime.GetServerTime().Date.AddDays(1);
                    if (dateDiff)
                    {
                        List<string> storedCards = storedCardsPref.Split(',').ToList();

                        GetCardsProductEntries(storedCards);
                    }
                    else
                    {
                        RefreshCards();
                    }
                }
                else
                {
                    // An unparsable stored time also forces a new draw.
                    RefreshCards();
                }
            }
        }

        protected override void RegisterListeners()
        {
            base.RegisterListeners();

            RegisterListener(view.presentable.onPresenting, OnPresenting);
            RegisterListener(view.presentable.onHiding, OnHiding);
            RegisterListener(purchaseCompleteSignal, OnPurchaseComplete);
            RegisterListener(refreshShopSignal, OnRefreshShop);
        }

        private void RefreshCards()
        {
            shopCardsDataProvider.GetShopCardsData().Then(cards =>
            {
                // With null or empty card data this path makes no product request at all.
                if (cards == null || cards.Count == 0)
                {
                    return;
                }

                // Returns null when no card set matches the player's tier; GetCardsProductEntries
                // then requests only the fixed tags.
                List<string> pickedCards = SaveCardsLocally(cards);

                GetCardsProductEntries(pickedCards);
            });
        }

        private void OnRefreshShop()
        {
            initialized = false;

            List<string> tags = new List<string>();
            tags.Add("shop_entry");
            tags.Add("shop_store");
            tags.Add("shop_cards");
            // Requests the generic shop_cards tag rather than the saved card tags. Card slots are
            // still resolved from the stored prefs in the response handler.
            productService.RequestProductEntriesByTags(tags, OnCurrencyShopEntryRetrieved);
        }

        private void OnCurrencyShopEntryRetrieved(GetProductEntryResponseVO productResponse, bool success)
        {
            // On failure the view is left unchanged and initialized stays false.
            if (!success)
            {
                return;
            }

            List<string> headers = new List<string>();
            Dictionary<string, List<ProductEntryVO>> productEntries = new Dictionary<string, List<ProductEntryVO>>();

            // Create a list of the headers and the products in those headers based on the order of the tag id groups
            foreach (var tagIDGroup in unitSorting.sortingData.store_tag_id_groups)
            {
                foreach (var tagIDInGroup in tagIDGroup.Keys)
                {
                    var productsInGroup = new List<ProductEntryVO>();

                    // Get the product from the shop_entry returned via productService.RequestProductEntriesByTags()
                    // Each products is in the same order as the tag IDs in this code. We grab the product data that has the same tag ID from the response and inject the product entry data
                    foreach (string aTagID in tagIDGroup[tagIDInGroup])
                    {
                        // An id that names a product directly is used as is. Google or Apple store
                        // products first get their localized price from the IAP service.
                        ProductEntryVO product = productResponse.items.Find(item => item.id == aTagID);
                        if (product != null)
                        {
                            if (product.tag_ids.Contains("store_google") || product.tag_ids.Contains("store_apple"))
                            {
                                iapService.UpdateLocalizedPrice(product);
                            }

                            productsInGroup.Add(product);
                        }
                        else
                        {
                            // Under the shop_cards header an id with no direct product is a card
                            // tag, and its product is chosen among the variants tagged with it.
                            if (tagIDInGroup == "shop_cards")
                            {
                                List<ProductEntryVO> cardVariants = productResponse.items.Where(item => item.tag_ids.Contains(aTagID)).ToList();
                                if (cardVariants == null || cardVariants.Count == 0)
                                {
                                    continue;
                                }

                                if (shopCardVariants.ContainsKey(aTagID))
                                {
                                    shopCardVariants[aTagID] = cardVariants;
                                }
                                else
                                {
                                    shopCardVariants.Add(aTagID, cardVariants);
                                }

                                // These three prefs are parallel comma lists indexed by the same
                                // slot. A tag that was not stored has no slot and is skipped.
                                List<string> storedCardProducts = PlayerPrefsString.GetValueSafe(PlayerPrefsString.SHOP_CURRENT_CARDPRODUCTS.key).Split(',').ToList();
                                List<string> storedCards = PlayerPrefsString.GetValueSafe(PlayerPrefsString.SHOP_CURRENT_CARDS.key).Split(',').ToList();

                                // The slot index links this tag to its product id and availability
                                // flag in the other two prefs.
                                int IndexOfCard = storedCards.FindIndex(s => s.Equals(aTagID));
                                if (IndexOfCard < 0)
                                {
                                    continue;
                                }
                                string currentCardProductId = storedCardProducts[IndexOfCard];

                                // SaveCardsLocally writes the tags themselves as product ids, so a
                                // slot still holding a tag has no variant picked yet. The first
                                // variant without a prerequisite_entry is chosen and written back.
                                if (storedCards.Contains(currentCardProductId))
                                {
                                    // this gets the "base" (no active prereqs) card for this product

                                    product = cardVariants.Where(card => !card.metadata.ContainsKey("prerequisite_entry")).FirstOrDefault();

                                    // update the playerprefs so that the stored card product is correct
                                    storedCardProducts[IndexOfCard] = product.id;
                                    PlayerPrefs.SetString(PlayerPrefsString.SHOP_CURRENT_CARDPRODUCTS.key, String.Join(",", storedCardProducts.ToArray()));
                                }
                                else if (!string.IsNullOrEmpty(currentCardProductId))
                                {
                                    // Otherwise the slot's saved variant id is looked up among
                                    // this response's variants; if it is not found, the card is
                                    // dropped.
                                    product = cardVariants.Where(card => card.id == currentCardProductId).FirstOrDefault();
                                }

                                if (product != null)
                                {
                                    productsInGroup.Add(product);
                                    List<string> cardStock = PlayerPrefsString.GetValueSafe(PlayerPrefsString.SHOP_CURRENT_CARDPRODUCT_AVAILABILITY.key).Split(',').ToList();

                                    // An N in the availability list marks the card unavailable.
                                    // The tag is added only once, even if the same VO passes
                                    // through here again.
                                    if (cardStock[IndexOfCard] == "N")
                                    {
                                        if (!product.tag_ids.Contains("unavailable"))
                                        {
                                            product.tag_ids.Add("unavailable");
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Setup the header VOs for each category
                    headers.Add(tagIDInGroup);
                    // Headers are recorded even when they have no products; the view skips the
                    // empty ones.
                    productEntries[tagIDInGroup] = productsInGroup;
                }
            }

            view.UpdateValues(headers, productEntries);
            view.SetLoading(false);

            initialized = true;
        }

        private List<string> SaveCardsLocally(List<ShopCardsVO> shopCards)
        {
            // Only the first card set whose tier equals the player's PvP tier is used.
            var cardsForTier = shopCards.Where(card => card.tier == userModel.pvpTier).FirstOrDefault();
            if (cardsForTier == null)
            {
                return null;
            }
				

            List<ShopCardProbabilityVO> availableCards = cardsForTier.available_cards.ToList();
            List<string> pickedCards = new List<string>();
            // Fill out the 3 card slots
            // Do a weighted pick, then join the array to string
            for (int i = 0; i < 3; i++)
            {
                // Three draws. After each draw, every remaining card with the picked card's rarity
                // is removed, so the slots get distinct rarities. Missing rarities are filled from
                // the skin's upgrade before that comparison.
                ShopCardProbabilityVO cardProbability = ShopCardsDataProvider.PickWeighted(availableCards);

                pickedCards.Add(cardProbability.tag);

                foreach (ShopCardProbabilityVO card in availableCards)
                {
                    if (string.IsNullOrEmpty(card.rarity))
                    {
                        EntityUpgrade upgrade = entityUpgradeService.GetUpgradeForSkinId(card.tag);
                        card.rarity = upgrade.rarityId;
                    }
                }

                availableCards.RemoveAll(c => cardProbability.rarity == c.rarity);

            }

            string finalCards = string.Join(",", pickedCards.ToArray());
            PlayerPrefs.SetString(PlayerPrefsString.SHOP_CURRENT_CARDS.key, finalCards);
            // The same tag list seeds both the card and card-product prefs; the response handler
            // treats a product entry equal to a tag as not yet resolved to a variant.
            PlayerPrefs.SetString(PlayerPrefsString.SHOP_CURRENT_CARDPRODUCTS.key, finalCards);
            // All three slots start available, matching the three draws.
            PlayerPrefs.SetString(PlayerPrefsString.SHOP_CURRENT_CARDPRODUCT_AVAILABILITY.key, "Y,Y,Y");

            // Next server midnight, read back by OnConfigReady to decide whether this set is still
            // current.
            string endTime = view.serverTime.GetServerTime().Date.AddDays(1).ToString();            
            PlayerPrefs.SetString(PlayerPrefsString.SHOP_RESTART_TIME.key, endTime);

            return pickedCards;
        }

        private void GetCardsProductEntries(List<string> pickedCards)
        {
            List<string> tags = new List<string>();
            tags.Add("shop_entry");
            tags.Add("shop_store");
            // A null pick list still requests the fixed shop tags.
            if (pickedCards != null)
            {
                tags.AddRange(pickedCards);
            }

            productService.RequestProductEntriesByTags(tags, OnCurrencyShopEntryRetrieved);
        }

        private void OnPresenting()
        {
            // Before the first handled response only the loading indicator shows; the view
            // presents the items itself once its build completes.
            if (initialized)
            {
                view.PresentItems();
            }
            else
            {
                view.SetLoading(true);
            }
        }

        private void OnHiding()
        {
            view.HideItems();
        }

        private void OnPurchaseComplete(List<ItemVO> items, bool success)
        {
            if (success)
            {
            	foreach(ItemVO item in items)
            	{
	            	// Buying any unit skin marks the catalog stale, so the next presentation shows
	            	// the loading indicator.
	            	if(item.tag_ids.Contains(InventoryCategory.UNITSKIN.id))
	            	{
		                // need to reload the product entries since they've been modified
		                initialized = false;
	            	}
            	}

				// The coin-spend sound info is fetched on the first successful purchase and reused
				// afterwards.
				audioService.PlayFX(currencySpendAudioInfo ?? (currencySpendAudioInfo = audioService.GetAudioInfo(AudioDataVO.AudioItemIdType.CoinsSpend_SFX)), currencySpendAudioInfo.volume);
            }

            // Prices are rechecked after every purchase result, whether it succeeded or not.
            view.RefreshPrices();
        }
    }
}
