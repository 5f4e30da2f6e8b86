/*
 * Publishes a category's inventory as one typed list through a ReactiveProperty. Once injected it
 * registers with the inventory service, which calls RequestItems without forcing a refresh
 * whenever it caches an item of that category.
 */
using System.Collections.Generic;
using UniRx;
using Newtonsoft.Json;

namespace RalveZa
{
    public abstract class BaseListInventoryDataProvider<ItemType> : IReactiveItemInventoryDataProvider<List<ItemType>>
    {
        public abstract InventoryCategoryBase inventoryCategory { get; }

        [Inject]
        public IInventoryService inventory { get; set; }

        public ReactiveProperty<List<ItemType>> reactiveItems { get; private set; }
        public List<string> itemIds { get; private set; }

        List<ItemType> itemList = null;


        public BaseListInventoryDataProvider()
        {
            reactiveItems = new ReactiveProperty<List<ItemType>>();
            itemIds = new List<string>();
        }

        [PostConstruct]
        public void PostConstruct()
        {
            RegisterProviderWithInventoryCategory();
        }

        public void RequestItems(bool forceRefresh = true)
        {
            inventory.RequestInventory(inventoryCategory, (items, success) =>
            {
                if (success)
                {
                    // New instances each time make the ReactiveProperty publish a changed
                    // reference; on failure the previous list and ids stay.
                    itemList = new List<ItemType>();
                    itemIds = new List<string>();
                    foreach (var item in items)
                    {
                        // Each item's data must be a JSON array of ItemType, and the arrays are
                        // concatenated: data "[a,b]" and "[c]" give three entries but two ids.
                        itemList.AddRange(JsonConvert.DeserializeObject<List<ItemType>>(item.data));
                        itemIds.Add(item.item_id);
                    }

                    reactiveItems.Value = itemList;
                }
            }, forceRefresh);
        }

        protected void RegisterProviderWithInventoryCategory()
        {
            inventory.RegisterInventoryProvider(this.inventoryCategory, this);
        }
    }
}
