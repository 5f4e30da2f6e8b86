/*
 * Builds and animates the shop's scrolling list. UpdateValues rebuilds all category headers and
 * item cells in a coroutine, stacking headers downward, recording where key sections start, and
 * initializing each cell a frame after adding it. Once built, items are presented in turn, with a
 * pause after each on-screen item. MoveToPosition waits for a finished build before scrolling a
 * spring panel to a recorded section. Loading, hiding and price refresh all act on the itemViews
 * list from the latest build.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using System.Collections;

using strange.extensions.mediation.impl;
using strange.extensions.injector.api;

namespace RalveZa
{
    public class ShopMenuView : View
    {
        /// <summary>
        /// Product metadata key giving a cell's width in grid slots: 2 or 3, with any other value
        /// meaning one slot.
        /// </summary>
        public static string SHOP_CELL_SIZE = "shop_cell_size";

        [Inject]
        public IBundleService bundleService { get; set; }

		[Inject]
		public IInjectionBinder injectionBinder { get; set; }

		[Inject]
		public IServerTimeService serverTime { get; set; }

        /// <summary>
        /// Null until the first build; HideItems and RefreshPrices do nothing until then.
        /// </summary>
        public List<ShopItemButtonView> itemViews { get; private set; }

        public BasePresentableView presentable;
        public LoadingIndicatorView itemsLoadingIndicator;
        public UIGrid itemsGrid;
        public GameObject categoryParent;
        public ShopCategoryView categoryPrefab;
        public ShopCategoryView categoryCardsPrefab;
        public ShopCategoryView categoryFeaturedPrefab;
        public ShopCategoryView categoryGachaPrefab;
        public ShopCategoryView categoryHardCurrencyPrefab;
        public ShopCategoryView categorySoftCurrencyPrefab;
        public ShopItemButtonView itemPrefab;
        public ShopItemButtonView itemPrefab2Slot;
        public ShopItemButtonView itemPrefab3Slot;
        public float presentDelay;
        /// <summary>
        /// Added to a section's negated header position when scrolling to that section.
        /// </summary>
        public float shopSectionOffset = -100f;
        /// <summary>
        /// World y below which an item counts as on screen and gets a presentation pause.
        /// </summary>
        public float offScreenPositionYLimit = 1.8f;
        private const string SHOP_CUSTOM_ID = "custom_shop_cell_id";

        private const string SHOP_ITEM_CUSTOM_PREFAB_NODENAME = "custom_prefab_parent";
        public float itemCelebrationDelay = 0.6f;
        /// <summary>
        /// Header y per section, filled during a build and read by MoveToPosition.
        /// </summary>
        Dictionary<ShopStartPosition, float> headerPositions = new Dictionary<ShopStartPosition, float>();

        public SpringPanel shopSpringPanel;

        /// <summary>
        /// Set when a build finishes; MoveToPosition polls it.
        /// </summary>
        bool isDataReady = false;

        public void SetLoading(bool isLoading)
        {
            HideItems(true); //If you are loading, items should _always_ be moved off screen. Those being visible during a pending load is a bug!
            // The indicator appears without animation and hides with one.
            bool animate = !isLoading;
            itemsLoadingIndicator.presentableView.SetVisible(isLoading, animate);
        }

        public void UpdateValues(List<string> headers, Dictionary<string, List<ProductEntryVO>> productEntries)
        {
            StartCoroutine(UpdateValuesCoroutine(headers, productEntries));
        }

        IEnumerator UpdateValuesCoroutine(List<string> headers, Dictionary<string, List<ProductEntryVO>> productEntries)
        {
            // Clears the previous build; its cells leave itemViews, which is replaced on the next
            // line.
            GameObjectUtil.DestroyAllChildren(categoryParent.transform);

            itemViews = new List<ShopItemButtonView>(productEntries.Count);

            // Running top of the next header; each placed header lowers it by its own height.
            float yCoord = 0;

            //Setup and instantiate header VOs
            foreach (string header in headers)
            {
                //Don't spawn any headers that have no inventory patch sales.
                if (productEntries[header].Count == 0)
                {
                    continue;
                }

                GameObject headerGo = null;
                // Header tags become localization keys, for example shop_cards becomes
                // SHOP_CARDS_HEADER. The key also picks a category prefab; unmatched keys or
                // missing prefabs use categoryPrefab.
                string headerKey = header.ToUpper() + "_HEADER";
                if (headerKey == "SHOP_CARDS_HEADER" && categoryCardsPrefab != null)
                {
                    headerGo = NGUITools.AddChild(categoryParent, categoryCardsPrefab.gameObject);
                    
                }
                else if (headerKey == "SHOP_GACHA_HEADER" && categoryGachaPrefab != null)
                {
                    headerGo = NGUITools.AddChild(categoryParent, categoryGachaPrefab.gameObject);

                }
                else if (headerKey == "SHOP_CURRENCY_SOFT_HEADER" && categorySoftCurrencyPrefab != null)
                {
                    headerGo = NGUITools.AddChild(categoryParent, categorySoftCurrencyPrefab.gameObject);
                }
                else if (headerKey == "SHOP_CURRENCY_HARD_HEADER" && categoryHardCurrencyPrefab != null)
                {
                    headerGo = NGUITools.AddChild(categoryParent, categoryHardCurrencyPrefab.gameObject);
                }
                else if (headerKey == "SHOP_FEATURED_HEADER" && categoryFeaturedPrefab != null)
                {
                    headerGo = NGUITools.AddChild(categoryParent, categoryFeaturedPrefab.gameObject);

                }
                else
                {
                    headerGo = NGUITools.AddChild(categoryParent, categoryPrefab.gameObject);
                }

                ShopCategoryView headerView = headerGo.GetComponent<ShopCategoryView>();

                // Grid slots used under this header, padding included; it sets the header's
                // height.
                int count = 0;

                headerGo.transform.localPosition = new Vector3(0, yCoord, 0);
                headerView.headerLabel.SetLabel(headerKey);
                headerView.categoryTimer.gameObject.SetActive(false);

                bool isFeatured = false;
                if (headerKey == "SHOP_FEATURED_HEADER")
                {
                    headerPositions[ShopStartPosition.FEATURED] = yCoord;
                    isFeatured = true;
                }

                if (headerKey == "SHOP_CARDS_HEADER")
                {
                    // The cards timer counts down to the next server midnight. At 18:30 server
                    // time it gets 5.5 hours, which is 19,800,000 ms.
                    DateTime endTime = serverTime.GetServerTime().Date.AddDays(1);
                    TimeSpan timeDiff = endTime.Subtract(serverTime.GetServerTime());
                    
					headerView.categoryTimer.gameObject.SetActive(true);
					injectionBinder.injector.Inject(headerView.categoryTimer);
                    headerView.categoryTimer.timerPrefix = Localization.Get("SHOP_CARDS_TIMER") + " ";
                    headerView.categoryTimer.SetTimer((long)timeDiff.TotalMilliseconds);
                }

				if (headerKey == "SHOP_GACHA_HEADER")
				{
					headerPositions[ShopStartPosition.GACHA] = yCoord;
				}

				if (headerKey == "SHOP_CURRENCY_SOFT_HEADER")
				{
					headerPositions[ShopStartPosition.CURRENCY_SOFT] = yCoord;
				}
				else if (headerKey == "SHOP_CURRENCY_HARD_HEADER")
				{
					headerPositions[ShopStartPosition.CURRENCY_HARD] = yCoord;
				}

                //Then instantiate entry VOs for each header
                foreach (ProductEntryVO product in productEntries[header])
                {
                    GameObject prefabToUse = itemPrefab.gameObject;
                    int numExtras = 0;

                    // Wide cells use the 2- or 3-slot prefab and add one or two empty padding
                    // children to the grid, so the slot count reflects the cell's width.
                    if (product.metadata.ContainsKey(SHOP_CELL_SIZE))
                    {
                        int cellMetaData = -1;

                        Int32.TryParse(product.metadata[SHOP_CELL_SIZE], out cellMetaData);

                        if (cellMetaData == 2)
                        {
                            prefabToUse = itemPrefab2Slot.gameObject;
                            numExtras = 1;
                        }
                        else if (cellMetaData == 3)
                        {
                            prefabToUse = itemPrefab3Slot.gameObject;
                            numExtras = 2;
                        }
                        // else default to 1
                    }

                    GameObject itemGo = null;

                    // A custom cell prefab is loaded from the asset bundle named by this metadata
                    // value and parented under a plain holder object in the grid.
                    if (product.metadata.ContainsKey(SHOP_CUSTOM_ID))
                    {
                        string prefabName = product.metadata[SHOP_CUSTOM_ID];

                        //We have to create a parent object because it is easier to grab the prefab's component we need, rather than materializing the prefab and doing a child search.
                        GameObject prefabParent = new GameObject(SHOP_ITEM_CUSTOM_PREFAB_NODENAME);
                        prefabParent.transform.parent = headerView.grid.transform;
                        prefabParent.transform.localPosition = Vector3.zero;
                        prefabParent.transform.localScale = Vector3.one;
                        itemGo = prefabParent;

						GameObject customBundlePrefab = null;
						// Either callback sets the prefab: the loaded bundle's prefab, or on
						// failure the default or wide prefab chosen above.
						bundleService.LoadBundle<GameObjectPrefabBundle>(prefabName, false, (name, prefab) => { customBundlePrefab = prefab.prefab; },
							(str) => { customBundlePrefab = prefabToUse; });

                        // Waits frame by frame for a callback; the whole build pauses meanwhile.
                        while (customBundlePrefab == null)
                        {
                            yield return null;
                        }

                        GameObject prefabInstance = NGUITools.AddChild(prefabParent, customBundlePrefab);

                        ShopItemButtonView buttonView = prefabInstance.GetComponent<ShopItemButtonView>();
                        if (buttonView != null)
                        {
                            itemViews.Add(buttonView);

                            // The custom cell is registered here and initialized a frame later.
                            // The holder has no ShopItemButtonView, so it is not added again
                            // below.
                            StartCoroutine(InitAfterInjection(buttonView, product));
                        }
                    }
                    else
                    {
                        itemGo = NGUITools.AddChild(headerView.grid.gameObject, prefabToUse);
                    }

					for(int i = 0; i < numExtras; i++)
					{
						GameObject extra = new GameObject("slot_padding");
						extra.transform.parent = headerView.grid.transform;
						count++;
					}

                    ShopItemButtonView view = itemGo.GetComponent<ShopItemButtonView>();

                    if(view != null)
                    {
                        itemViews.Add(view);
                    }

                    // Asks the grid to lay out again, then waits one frame before the cell's Init.
                    headerView.grid.repositionNow = true;

                    yield return null;

                    if (view != null)
                    { 
                        // Only cells under the featured header get the celebration.
                        view.Init(product, isFeatured);
                    }

                    count++;
                }

                // Height comes from the slot count. For example, two single cells and one 3-slot
                // cell give count 5.
                yCoord -= headerView.GetHeight(count);

                headerView.emptyLabel.gameObject.SetActive(count == 0);
                if(count == 0)
                {
                    string emptyText = header.ToUpper() + "_EMPTY";
                    headerView.emptyLabel.SetLabel(emptyText);
                }
            }

            isDataReady = true;

            // The build ends by presenting the new items directly.
            PresentItems();
        }
        IEnumerator InitAfterInjection(ShopItemButtonView button, ProductEntryVO product)
        {
            // Init can overwrite the injection, so we have to wait a frame
            yield return null;

            button.Init(product);
        }

        public void PresentItems()
        {
            StartCoroutine(PresentItemsCoroutine());
        }

        IEnumerator PresentItemsCoroutine()
        {
            // Items are presented in build order; destroyed cells are skipped.
            foreach (ShopItemButtonView item in itemViews)
            {
                //skip if the item is not ready to be shown (ie, has been destroyed).
                if (item == null || item.presentable == null) continue;

                item.presentable.PresentView();

                // Each cell decides for itself whether its celebration plays.
                item.RunParticleCelebration(itemCelebrationDelay);

                //Check if the Y coordinate of the item is within the screen space. 
                if(item.transform.position.y < offScreenPositionYLimit)
                {
                    //This is a pause between each menu item being show. (but not off-screen ones)
                    yield return new WaitForSeconds(presentDelay);
                }

            }
        }

        public void HideItems(bool animated = true)
        {
            // In case we dont have any items yet
            if (itemViews == null)
            {
                return;
            }

            foreach (ShopItemButtonView item in itemViews)
            {
                item.presentable.HideView(animated);
            }
        }

        public void MoveToPosition(ShopStartPosition pos)
        {
            StartCoroutine(MoveToPositionCoroutine(pos));
        }

        IEnumerator MoveToPositionCoroutine(ShopStartPosition pos)
        {
            // NONE ends at once, without waiting for data.
            if (pos == ShopStartPosition.NONE)
            {
                yield break;
            }

            while (!isDataReady)
            {
                yield return null;
            }

            if (headerPositions.ContainsKey(pos))
            {
                float yCoord = headerPositions[pos];

                // Scrolls by the header's position: a header at y -600 with offset -100 gives
                // target y 500.
                shopSpringPanel.target = new Vector3(shopSpringPanel.target.x, -yCoord + shopSectionOffset, shopSpringPanel.target.z);

                shopSpringPanel.enabled = true;
            }
            else
            {
                Logger.Warn("Tried to move to a shop section, but failed!");
            }
        }

        public void RefreshPrices()
        {
            StartCoroutine(RefreshPricesAfterAFrame());
        }

        IEnumerator RefreshPricesAfterAFrame()
        {
            // Prices refresh one frame after the request.
            yield return null;

            // In case we dont have any items yet
            if (itemViews == null)
            {
                yield break;
            }

            foreach (ShopItemButtonView item in itemViews)
            {
                item.RefreshPriceAvailability();
            }
        }
    }

}
