using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace RalveZa
{
    /// <summary>
    /// The player's accelerators: inventory items tagged "currency_accelerator" whose data is the
    /// accelerator as JSON (type, modifier, endTime), kept by type and item id. The shop entries
    /// that sell accelerators carry the same tag, and the tag of the type they boost. Each rebuild
    /// tells the boost timer through UpdateAcceleratorSignal.
    /// </summary>
    public class AcceleratorService : IAcceleratorService
    {
        [Inject]
        public IInventoryService inventoryService { get; set; }
        [Inject]
        public IProductService productService { get; set; }
        [Inject]
        public IServerTimeService serverTimeService { get; set; }
        [Inject]
        public InventoryUpdatedSignal inventoryUpdatedSignal { get; set; }
        [Inject]
        public UpdateAcceleratorSignal updateAcceleratorSignal { get; set; }

        private Dictionary<EAcceleratorType, Dictionary<string, Accelerator>> accelerators = new Dictionary<EAcceleratorType, Dictionary<string, Accelerator>>();
        private List<ProductEntryVO> acceleratorProducts = new List<ProductEntryVO>();

        public void Init()
        {
            accelerators.Clear();
            inventoryService.RequestInventory(InventoryCategory.CURRENCY_ACCELERATOR, OnAcceleratorsRetrieved);
            inventoryUpdatedSignal.AddListener(AddAccelerators);
            productService.RequestProductEntriesByTags(new List<string> { InventoryCategory.CURRENCY_ACCELERATOR.id }, OnAcceleratorProductsRetrieved);
        }

        void OnAcceleratorsRetrieved(List<ItemVO> items, bool success)
        {
            if (!success)
            {
                Logger.Error("Could not get the player's accelerators");
                return;
            }
            AddAccelerators(items);
        }

        void OnAcceleratorProductsRetrieved(GetProductEntryResponseVO response, bool success)
        {
            if (success)
            {
                acceleratorProducts = response.items;
            }
        }

        /// <summary>
        /// Drops the accelerators that have ended, and tells the boost timer.
        /// </summary>
        public void RebuildAcceleratorData()
        {
            long now = serverTimeService.GetServerTimeSinceEpoch();
            foreach (Dictionary<string, Accelerator> ofType in accelerators.Values)
            {
                foreach (string id in ofType.Where(pair => pair.Value.endTime <= now).Select(pair => pair.Key).ToList())
                {
                    ofType.Remove(id);
                }
            }
            updateAcceleratorSignal.Dispatch();
        }

        public List<ProductEntryVO> GetAcceleratorProducts()
        {
            return acceleratorProducts;
        }

        /// <summary>
        /// The first accelerator entry that boosts the type, or null.
        /// </summary>
        public ProductEntryVO GetInstantBuyAccelerator(EAcceleratorType type)
        {
            return acceleratorProducts.FirstOrDefault(product => product.tag_ids.Contains(TypeTag(type)));
        }

        static string TypeTag(EAcceleratorType type)
        {
            switch (type)
            {
                case EAcceleratorType.SoftCurrency:
                    return InventoryCategory.CURRENCY_SOFT.id;
                case EAcceleratorType.HardCurrency:
                    return InventoryCategory.CURRENCY_HARD.id;
                default:
                    return InventoryCategory.XP.id;
            }
        }

        /// <summary>
        /// Items that are not accelerators are passed over, and a list with none changes nothing; a
        /// later copy of an item replaces the earlier one.
        /// </summary>
        public void AddAccelerators(List<ItemVO> items)
        {
            List<ItemVO> acceleratorItems = items == null ? new List<ItemVO>() : items.Where(item => item.tag_ids.Contains(InventoryCategory.CURRENCY_ACCELERATOR.id)).ToList();
            if (acceleratorItems.Count == 0)
            {
                return;
            }
            foreach (ItemVO item in acceleratorItems)
            {
                Accelerator accelerator;
                try
                {
                    accelerator = JsonConvert.DeserializeObject<Accelerator>(item.data);
                }
                catch (Exception e)
                {
                    Logger.Error("Error deserializing accelerator " + item.item_id + ": " + e.Message);
                    continue;
                }
                if (accelerator == null)
                {
                    continue;
                }
                if (!accelerators.ContainsKey(accelerator.type))
                {
                    accelerators[accelerator.type] = new Dictionary<string, Accelerator>();
                }
                accelerators[accelerator.type][item.item_id] = accelerator;
            }
            RebuildAcceleratorData();
        }

        public Dictionary<string, Accelerator> GetAccelerators(EAcceleratorType type)
        {
            Dictionary<string, Accelerator> ofType;
            return accelerators.TryGetValue(type, out ofType) ? ofType : new Dictionary<string, Accelerator>();
        }

        public bool IsActive(EAcceleratorType type)
        {
            return GetLongestTimeLeft(type) > 0;
        }

        /// <summary>
        /// The largest modifier of the active accelerators; 1, no boost, when none is active.
        /// </summary>
        public float GetModifier(EAcceleratorType type)
        {
            long now = serverTimeService.GetServerTimeSinceEpoch();
            return GetAccelerators(type).Values.Where(accelerator => accelerator.endTime > now)
                .Select(accelerator => accelerator.modifier).DefaultIfEmpty(1f).Max();
        }

        /// <summary>
        /// In milliseconds; 0 when none is active.
        /// </summary>
        public long GetLongestTimeLeft(EAcceleratorType type)
        {
            return Math.Max(0, GetLongestEndTime(type) - serverTimeService.GetServerTimeSinceEpoch());
        }

        /// <summary>
        /// 0 when the type has no accelerator.
        /// </summary>
        public long GetLongestEndTime(EAcceleratorType type)
        {
            return GetAccelerators(type).Values.Select(accelerator => accelerator.endTime).DefaultIfEmpty(0).Max();
        }
    }
}
