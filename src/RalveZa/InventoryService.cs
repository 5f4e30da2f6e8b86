/*
 * Keeps a client-side cache of the player's inventory, one list of items per category, filled from
 * network requests and purchase results and read by many query helpers. RequestInventory replaces
 * a category's list with the server's answer. Purchases, RequestInventoryItems and AddKeycard
 * instead merge items by routing each one to every registered category whose id appears in its
 * tags. Merging notifies the provider registered for a touched category, which reads the cache
 * back through RequestInventory, and dispatches inventoryUpdatedSignal. The constructor creates
 * the item cache, but the provider table and the purchase listener exist only after PostConstruct,
 * so providers must register after it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using strange.extensions.promise.impl;
using UnityEngine;
using Logger = RalveZa.Logger;

namespace RalveZa
{
    public class InventoryService : IInventoryService
    {
        /// <summary>
        /// Called with the items and true on success, or with null and false when the request
        /// fails.
        /// </summary>
        public delegate void InventoryRetrievedHandler(List<ItemVO> inventory, bool success);

        [Inject]
        public INetworkService networkService { get; set; }
        [Inject]
        public IMessageService messageService { get; set; }
        [Inject]
        public IProductCatalogDataProvider productCatalogData { get; set; }
        [Inject]
        public PurchaseCompleteSignal purchaseCompleteSignal { get; set; }
        [Inject]
        public InventoryUpdatedSignal inventoryUpdatedSignal { get; set; }
        [Inject]
        public LocalKeycardCreatedSignal localKeycardCreatedSignal { get; set; }
        [Inject]
        public IUnitDataProvider unitData { get; set; }
        [Inject]
        public IAnalyticsService analyticsService { get; set; }
        [Inject]
        public IMissionDataProvider missionData { get; set; }
        [Inject]
        public IUserModel userModel { get; set; }
        
        /// <summary>
        /// Maps a category to its items; the same ItemVO can sit in several lists when its tags
        /// match several categories, so the cross-category queries below can meet it more than
        /// once.
        /// </summary>
        Dictionary<InventoryCategoryBase, List<ItemVO>> cachedInventory;
        Dictionary<InventoryCategoryBase, IInventoryDataProvider> cachedInventoryProviders;

        public InventoryService()
        {
            ReInit();
        }

        [PostConstruct]
        public void PostConstruct()
        {
            RegisterListeners();
            cachedInventoryProviders = new Dictionary<InventoryCategoryBase, IInventoryDataProvider>();
        }
        
        /// <summary>
        /// Drops every cached item but keeps registered providers and listeners, so the next
        /// RequestInventory for any category goes to the network.
        /// </summary>
        public void ReInit()
        {
            cachedInventory = new Dictionary<InventoryCategoryBase, List<ItemVO>>();
        }
        
        public void RegisterInventoryProvider(InventoryCategoryBase category, IInventoryDataProvider dataProvider)
        {
            // Dictionary.Add throws ArgumentException when the category already has a provider, so
            // each category takes one provider.
            cachedInventoryProviders.Add(category, dataProvider);
        }

        void RegisterListeners()
        {
            purchaseCompleteSignal.AddListener(OnPurchaseComplete);
        }

        /// <summary>
        /// On success each item goes through AddItemToCache separately, so three items fire
        /// inventoryUpdatedSignal three times with one-item lists and then once more with all
        /// three.
        /// </summary>
        void OnPurchaseComplete(List<ItemVO> items, bool success)
        {
            if (success)
            {
                if (items != null && items.Count > 0)
                {
                    foreach (var item in items)
                    {
                        AddItemToCache(item);
                    }
                }
                else
                {
                    Logger.Warn("No items to add");
                }
                
                // Sent even when the list is null or empty; a failed purchase only logs and leaves
                // the cache unchanged.
                inventoryUpdatedSignal.Dispatch(items);
            }
            else
            {
                Logger.Error("InventoryService : Purchase failed");
            }
        }

        /// <summary>
        /// The generic method to request a inventory from the server, if our local cache doesn't already contain it - this can be forced via forceRefresh
        /// </summary>
        public void RequestInventory(InventoryCategoryBase requestType, InventoryRetrievedHandler onItemsRetrievedHandler, bool forceRefresh)
        {
            // A cache hit hands the handler the cached list itself, not a copy, and sends no
            // request.
            if (cachedInventory.ContainsKey(requestType) && !forceRefresh)
            {
                onItemsRetrievedHandler?.Invoke(cachedInventory[requestType], true);
            }
            else
            {
                var requestVO = new GetItemRequestVO();
                requestVO.importensFlag = NetworkImportanceFlag.Critical; //do not ignore this request because we are downloading some command list
                // InventoryCategoryBase does not overload ==, so this is a reference check against
                // the CURRENCY instance; currency is asked for through cmds, every other category
                // through tag_ids.
                if (requestType == InventoryCategory.CURRENCY)
                {
                    requestVO.cmds = new List<string> { requestType.id };
                }
                else
                {
                    requestVO.tag_ids = new List<string> { requestType.id };
                }

                requestVO.onSuccess = (responseVO) =>
                {
                    // Replaces the category's list with the server's list object, which the
                    // handler then also receives; unlike merging, this notifies no provider and
                    // dispatches no signal.
                    SetCache(requestType, responseVO.items);
                    onItemsRetrievedHandler?.Invoke(responseVO.items, true);
                };
                requestVO.onFailure = (responseVO) =>
                {
                    string debugError = "return info: " + responseVO.return_info + " error: " + responseVO.error +
                                        " url: " + responseVO.method;
                    messageService.ShowError(debugError, true);
                    // The cache keeps its previous contents for this category.
                    onItemsRetrievedHandler?.Invoke(null, false);
                };

                networkService.ExecuteRequest(requestVO);
            }
        }

        /// <summary>
        /// Builds the same currency-or-tag request as RequestInventory but never reads the cache,
        /// and merges the answer instead of replacing the category.
        /// </summary>
        public Promise<List<ItemVO>> RequestInventoryItems(InventoryCategoryBase categoryType)
        {
            var requestVO = new GetItemRequestVO();
            if (categoryType == InventoryCategory.CURRENCY)
            {
                requestVO.cmds = new List<string> { categoryType.id };
            }
            else
            {
                requestVO.tag_ids = new List<string> { categoryType.id };
            }

            return RequestInventoryItems(requestVO);
        }

        public Promise<List<ItemVO>> RequestInventoryItems(GetItemRequestVO requestVO)
        {
            var itemsPromise = new Promise<List<ItemVO>>();
            // Overwrites any onSuccess or onFailure already set on the passed request, and makes
            // every request sent through here Critical.
            requestVO.importensFlag = NetworkImportanceFlag.Critical; //do not ignore this request because we are downloading some command list
            
            requestVO.onSuccess = (responseVO) =>
            {
                // Merging runs before the promise resolves, so signal listeners and registered
                // providers see the new items before promise subscribers do.
                AddItemsToCache(responseVO.items);
                itemsPromise.Dispatch(responseVO.items);
            };
            requestVO.onFailure = (responseVO) =>
            {
                string debugError = "return info: " + responseVO.return_info + " error: " + responseVO.error +
                                    " url: " + responseVO.method;
                // Fails the promise with the server's return info, error and method; unlike
                // RequestInventory, no error message is shown.
                itemsPromise.ReportFail(new Exception(debugError));
            };

            networkService.ExecuteRequest(requestVO);

            return itemsPromise;
        }
        
        /// <summary>
        /// Convenience method that will go through the item list and add the items to cache with their associated tags
        /// </summary>
        void ProcessAllRequestToCaches(List<ItemVO> allItems)
        {
            if (allItems == null)
            {
                return;
            }
            
            foreach (var item in allItems)
            {
                if (string.IsNullOrEmpty(item.item_id))
                {
                    continue;
                }

                var templateId = item.template_id;

                // Without a template id or catalog entry, the item is routed by its own tags only.
                if (!String.IsNullOrEmpty(templateId) && productCatalogData.ContainsKey(templateId))
                {
                    var productVO = productCatalogData[templateId];
                    
                    // A key present with a null entry drops the item entirely, whereas SetCache
                    // still stores such an item.
                    if (productVO == null)
                    {
                        Logger.Error("Invalid product entry for key : " + templateId +", not adding item to cache");
                        continue;
                    }
                    
                    // Appends to the item's own tag list, so running the same object through again
                    // adds the catalog tags a second time; the Contains checks below are
                    // unaffected.
                    item.tag_ids.AddRange(productVO.tag_ids);
                }
                
                foreach (var category in InventoryCategory.inventoryCategories)
                {
                    if (item.tag_ids.Contains(category.id))
                    {
                        AddToCache(category, item);
                    }
                }
            }

            inventoryUpdatedSignal.Dispatch(allItems);
        }

        /// <summary>
        /// Sets the specific category inventory cache, replacing it entirely with the items from the server
        /// </summary>
        void SetCache(InventoryCategoryBase category, List<ItemVO> items)
        {
            foreach (var item in items)
            {
                if (productCatalogData.ContainsKey(item.template_id))
                {
                    var productVO = productCatalogData[item.template_id];

                    //This deals with the situation where a product does not have a template ID e.g. virtual currencies
                    if (productVO == null)
                    {
                        continue;
                    }
                    
                    item.tag_ids.AddRange(productVO.tag_ids);
                }
            }

            if (!cachedInventory.ContainsKey(category))
            {
                cachedInventory[category] = new List<ItemVO>();
            }

            // Stores the given list reference as is, overwriting whatever the category held.
            cachedInventory[category] = items;
        }

        /// <summary>
        /// Adds an item to the cache, this will run the item through ProcessAllRequestToCaches,
        /// which will add it to the appropriate caches, using their tags as categories.
        /// Should be used for instant transactions, i.e: where the initial ItemVO from the StoreProductVO could already have its item_id, such as gifting or keycards
        /// </summary>
        public void AddItemToCache(ItemVO item)
        {
            // Wrapping the single item makes it follow the same routing and signal as a batch.
            var allItems = new List<ItemVO>();
            allItems.Add(item);
            ProcessAllRequestToCaches(allItems);
        }

        public void AddItemsToCache(List<ItemVO> items)
        {
            ProcessAllRequestToCaches(items);
        }

        /// <summary>
        /// Adds an item to a particular category cache via its tags
        /// </summary>
        void AddToCache(InventoryCategoryBase category, ItemVO item)
        {
            if (!cachedInventory.ContainsKey(category) || category.replacesCache)
            {
                cachedInventory[category] = new List<ItemVO>();
            }

            // Find returns only the first match, so only that one is removed.
            var previousItem = cachedInventory[category].Find(i => i.item_id == item.item_id);
            if (previousItem != null)
            {
                cachedInventory[category].Remove(previousItem);
            }

            cachedInventory[category].Add(item);


            if (cachedInventoryProviders.ContainsKey(category))
            {
                // The provider's RequestItems with forceRefresh false now hits the cache branch of
                // RequestInventory, since this category has a key, so it rebuilds its list without
                // a network call.
                cachedInventoryProviders[category].RequestItems(forceRefresh:false);
            }
        }

        /// <summary>
        /// Removes an item from a particular category cache via its tags
        /// </summary>
        void RemoveFromCache(InventoryCategoryBase category, ItemVO item)
        {
            // A category that was never filled is a no-op.
            if (!cachedInventory.ContainsKey(category))
            {
                return;
            }
            
            cachedInventory[category].Remove(item);
        }

        /// <summary>
        /// Removes matching items from every category; providers are not notified and no signal is
        /// sent.
        /// </summary>
        public void RemoveInventoryItemsById(List<string> itemIds) 
        {
            foreach(var id in itemIds)
            {
                foreach(var category in cachedInventory)
                {
                    var items = category.Value;

                    for(int i = 0; i < items.Count; i++)
                    {
                        if(items[i].item_id == id)
                        {
                            items.RemoveAt(i);
                            // Steps back so the element that shifted into slot i is also checked;
                            // removing a from [a, a, b] leaves [b].
                            i-=1;
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Returns the first match in dictionary enumeration order; a miss logs an error and
        /// returns null.
        /// </summary>
        public ItemVO GetItemByItemId(string searchItemId)
        {
            foreach(var category in cachedInventory)
            {
                var items = category.Value;
                
                for(int i = 0; i < items.Count; i++)
                {
                    if(items[i].item_id == searchItemId)
                    {
                        return items[i];
                    }
                }
            }
            
            Logger.Error("GetItemByItemId : Could not find inventory item for id : " + searchItemId);
            return null;
        }

        public List<string> GetOwnedUnitIds()
        {
            if (!cachedInventory.ContainsKey(InventoryCategory.UNIT))
            {
                return new List<string>();
            }

            // Entries without a template id are skipped, and a missing UNIT category gives an
            // empty list.
            return cachedInventory[InventoryCategory.UNIT].Where(itemVO => !string.IsNullOrEmpty(itemVO.template_id))
                .Select(itemVO => itemVO.template_id).ToList();
        }

        public List<string> GetOwnedUnitSensoData()
        {
            var templateIds = new List<string>();

            // Both categories must be cached, otherwise the result is empty.
            if (!cachedInventory.ContainsKey(InventoryCategory.UNITSENSODATA) ||
                !cachedInventory.ContainsKey(InventoryCategory.UNITSENSOSKIN))
            {
                return templateIds;
            }

            // A senso data item counts as owned when any key of its unit's visual_ids equals the
            // template id of a cached UNITSENSOSKIN item; the two breaks add it at most once.
            foreach (var sensoDataVO in cachedInventory[InventoryCategory.UNITSENSODATA])
            {
                var unitVO = unitData[sensoDataVO.template_id];
                
                var found = false;
                
                foreach (var kvp in unitVO.visual_ids)
                {
                    foreach (var visualIds in cachedInventory[InventoryCategory.UNITSENSOSKIN])
                    {
                        if (kvp.Key == visualIds.template_id)
                        {
                            templateIds.Add(sensoDataVO.template_id);
                            found = true;
                            break;
                        }
                    }

                    if (found)
                    {
                        break;
                    }
                }
            }
            
            return templateIds;
        }
        
        /// <summary>
        /// Lists every template id in UNITSENSODATA, duplicates kept, without checking skins.
        /// </summary>
        public  List<string>  GetAllUnitSensoData()
        {
            var templateIds = new List<string>();

            if (!cachedInventory.ContainsKey(InventoryCategory.UNITSENSODATA))
            {
                return templateIds;
            }

            foreach (var sensoDataVO in cachedInventory[InventoryCategory.UNITSENSODATA])
            {
                templateIds.Add(sensoDataVO.template_id);
            }
            
            return templateIds;
        }

        /// <summary>
        /// Concatenates the template ids of UNITDATA, UNITSENSODATA and BUILDINGDATA in that order,
        /// skipping absent categories and keeping duplicates.
        /// </summary>
        public List<string> GetOwnedAllUnitTypesData()
        {
            var templateIds = new List<string>();
            if (cachedInventory.ContainsKey(InventoryCategory.UNITDATA))
            {
                foreach (var item in cachedInventory[InventoryCategory.UNITDATA])
                {
                    templateIds.Add(item.template_id);
                }
            }

            if (cachedInventory.ContainsKey(InventoryCategory.UNITSENSODATA))
            {
                foreach (var item in cachedInventory[InventoryCategory.UNITSENSODATA])
                {
                    templateIds.Add(item.template_id);
                }
            }

            if (cachedInventory.ContainsKey(InventoryCategory.BUILDINGDATA))
            {
                foreach (var item in cachedInventory[InventoryCategory.BUILDINGDATA])
                {
                    templateIds.Add(item.template_id);
                }
            }

            return templateIds;
        }

        /// <summary>
        /// Follows the same pattern over UNITSKIN, UNITSENSOSKIN and BUILDINGSKIN.
        /// </summary>
        public List<string> GetOwnedAllUnitTypesSkinIds()
        {
            var templateIds = new List<string>();
            if (cachedInventory.ContainsKey(InventoryCategory.UNITSKIN))
            {
                foreach (var item in cachedInventory[InventoryCategory.UNITSKIN])
                {
                    templateIds.Add(item.template_id);
                }
            }

            if (cachedInventory.ContainsKey(InventoryCategory.UNITSENSOSKIN))
            {
                foreach (var item in cachedInventory[InventoryCategory.UNITSENSOSKIN])
                {
                    templateIds.Add(item.template_id);
                }
            }

            if (cachedInventory.ContainsKey(InventoryCategory.BUILDINGSKIN))
            {
                foreach (var item in cachedInventory[InventoryCategory.BUILDINGSKIN])
                {
                    templateIds.Add(item.template_id);
                }
            }

            return templateIds;
        }
        
        /// <summary>
        /// Gets the ItemVOs with a template ID - useful for checking things like the quantity of an item in our inventory
        /// </summary>
        public List<ItemVO> GetItemsByTemplateId(string templateId) 
        {
            var items = new List<ItemVO>();

            foreach(var category in cachedInventory)
            {
                var itemsForCategory = category.Value;
                for (int i = 0; i < itemsForCategory.Count; i++)
                {
                    if(itemsForCategory[i].template_id == templateId)
                    {
                        items.Add(itemsForCategory[i]);
                    }
                }
            }

            return items;
        }

        /// <summary>
        /// Returns the first item, in dictionary order, that carries any of the given tags; with no
        /// tags or no match it returns null.
        /// </summary>
        public ItemVO GetItemByTagId(params string[] tagIds)
        {
            foreach (var category in cachedInventory)
            {
                foreach (var item in category.Value)
                {
                    if (item.tag_ids.Any(id => tagIds.Contains(id)))
                    {
                        return item;
                    }
                }
            }

            return null;
        }
        
        /// <summary>
        /// Gets the ItemVOs in the inventory categories which exactly match at least one of the tags provided.
        /// </summary>
        public List<ItemVO> GetItemsByTagId(params string[] tagIds)
        {
            // An item cached in several categories is returned once because of the Contains check
            // before adding; order follows category, then position in the list.
            var items = new List<ItemVO>();

            foreach (var category in cachedInventory)
            {
                var itemsForCategory = category.Value;

                for (int i = 0; i < itemsForCategory.Count; i++)
                {
                    foreach (string id in tagIds)
                    {
                        if (itemsForCategory[i].tag_ids.Contains(id))
                        {
                            if (!items.Contains(itemsForCategory[i]))
                            {
                                items.Add(itemsForCategory[i]);
                            }
                        }
                    }
                }
            }

            return items;
        }

        public bool isFtueComplete
        {
            get
            {
                // True once any keycard item carries the ftue_complete tag.
                return KeycardExists("ftue_complete");
            }
        }

        /// <summary>
        /// Check if a user owns a keycard without throwing an exception and crashing everything if they don't.
        /// </summary>
        public bool KeycardExists(string keycardId)
        {
            var keycardVOs = GetItemsByTagId(InventoryCategory.KEYCARD.id);
            foreach (var keycardVO in keycardVOs)
            {
                if (keycardVO.tag_ids.Contains(keycardId))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the first matching item's data; keycard ids added to an existing item share that
        /// item's single data field. On a miss, data is null and the result false.
        /// </summary>
        public bool GetKeycardData(string keycardId, out string data)
        {
            data = null;
            
            var keycardVOs = GetItemsByTagId(InventoryCategory.KEYCARD.id);
            foreach (var keycardVO in keycardVOs)
            {
                if (keycardVO.tag_ids.Contains(keycardId))
                {
                    data = keycardVO.data;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Resolves true at once, without a request, when any cached item already has keycardId as
        /// a tag. Otherwise it changes the cache first, so KeycardExists is true immediately, then
        /// creates a new keycard item on the server or updates the existing one. Neither failure
        /// path undoes the local change.
        /// </summary>
        public Promise<bool> AddKeycard(string keycardId, bool isAsync = false, bool createLocalKeycard = false, string data = "")
        {
            //Never bundle keycards together. They need to be created individually.
            
            var keycardPromise = new Promise<bool>();
            if (GetItemsByTagId(keycardId).Count > 0)
            {
                Logger.Log(string.Format("Tutorial keycard '{0}' already exists.", keycardId));
                keycardPromise.Dispatch(true);
                return keycardPromise;
            }

            // Reuses the first keycard item found and adds keycardId to its tags in place; data
            // replaces the item's data only when it is not empty.
            var keycardExists = GetItemsByTagId(InventoryCategory.KEYCARD.id).Count > 0;
            ItemVO keycard;
            if (keycardExists)
            {
                keycard = GetItemByTagId(InventoryCategory.KEYCARD.id);
                keycard.tag_ids.Add(keycardId);
                
                //not the cleanest way to do it, but should work with current implementation.
                if (!string.IsNullOrEmpty(data))
                {
                    keycard.data = data;
                }
            }
            else
            {
                keycard = new ItemVO();
                keycard.tag_ids = new List<string>() {InventoryCategory.KEYCARD.id, keycardId};
                keycard.quantity = 1;
                keycard.data = data;
                // AddItemToCache stores only items with a non-empty item_id, so the keycard id
                // serves as a placeholder id; an empty keycardId would leave the item uncached.
                keycard.item_id = keycardId;
                AddItemToCache(keycard);
            }
            
            //Starting sending back local keycards because they require all client side ftue dialogs to not be inlined.
            if (createLocalKeycard)
            {
                localKeycardCreatedSignal.Dispatch(keycardId);
            }

            if (isAsync)
            {
                //Tutorial 02.1 requires the keycard to be alive synchronously for asynchronous building placement.
                //In order to be able to debug network errors as well, we dispatch the success synch, and ignore the fail case.
                keycardPromise.Dispatch(true);
            }

            //Electron and the client will get keycard updates sent from the server via the command list.
            //The only exception is electron in processCmdListsOnIgnoredRequests, but this will not call us anyway.
            if (!keycardExists)
            {
                var requestVO = new CreateItemRequestVO(new List<string>() {InventoryCategory.KEYCARD.id, keycardId}, 1, data);
                requestVO.data = data;
                requestVO.onSuccess = (response) =>
                {
                    // Removes the local placeholder, found by its item_id equal to keycardId, from
                    // all categories before merging the server's items.
                    RemoveInventoryItemsById(new List<string>() {keycardId});
                    AddItemsToCache(response.items);
                    keycardPromise.Dispatch(true);
                };
                requestVO.onFailure = (response) =>
                {
                    messageService.ShowError("Could not complete network call: " + response.error, true);
                    keycardPromise.Dispatch(false);
                };
                networkService.ExecuteRequest(requestVO);
            }
            else
            {
                // Sends the existing item's id with data and keycardId; the local item already
                // carries the tag, so success only merges the server's version.
                var requestVO = new UpdateItemRequestVO(keycard.item_id, data, null, new List<string>(){keycardId});
                requestVO.onSuccess = (response) =>
                {
                    AddItemsToCache(response.items);
                    keycardPromise.Dispatch(true);
                };
                requestVO.onFailure = (response) =>
                {
                    messageService.ShowError("Could not complete network call: " + response.error, true);
                    keycardPromise.Dispatch(false);
                };
                networkService.ExecuteRequest(requestVO);
            }

            return keycardPromise;
        }

        /// <summary>
        /// Stacks items without an item ID onto earlier items with the same template ID, so no template appears twice.
        /// </summary>
        public List<ItemVO> ConsolidateItemsToAvoidDoubles(List<ItemVO> inputList)
        {
            var returnList = new List<ItemVO>();
            var templateIDs = new List<string>();

            foreach (var itemVO in inputList)
            {
                if (!string.IsNullOrEmpty(itemVO.item_id))
                {
                    returnList.Add(itemVO);
                    templateIDs.Add(itemVO.template_id);
                }
                else
                {
                    if (templateIDs.Contains(itemVO.template_id))
                    {
                        continue;
                    }
                    
                    var found = false;
                    foreach (var itemVO2 in returnList)
                    {
                        if (itemVO.template_id == itemVO2.template_id)
                        {
                            found = true;
                            Logger.Debug("Stacking duplicate item: " + itemVO.template_id + " " + itemVO2.quantity + " + " + itemVO.quantity);
                            itemVO2.quantity += itemVO.quantity;
                        }
                    }

                    if (!found)
                    {
                        returnList.Add(itemVO);
                    }
                }
            }

            return returnList;
        }
    }
}
