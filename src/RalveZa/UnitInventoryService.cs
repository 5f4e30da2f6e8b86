using System;
using System.Collections.Generic;
using System.Linq;

namespace RalveZa
{
    /// <summary>
    /// The units, buildings and skins the player owns, read from the item inventory: a unit's data
    /// item (template id the unit id) says which level of its class the player has, and a skin's
    /// items (template id the skin id) how many of it. Level 0 is a class the player has not used
    /// yet. A skin or unit not owned carries the shop entry that sells it, named by its catalog
    /// product.
    /// </summary>
    public class UnitInventoryService : IUnitInventoryService
    {
        static readonly InventoryCategoryBase[] DATA_CATEGORIES = { InventoryCategory.UNITDATA, InventoryCategory.UNITSENSODATA, InventoryCategory.BUILDINGDATA };
        static readonly InventoryCategoryBase[] SKIN_CATEGORIES = { InventoryCategory.UNITSKIN, InventoryCategory.UNITSENSOSKIN, InventoryCategory.BUILDINGSKIN };

        [Inject]
        public IInventoryService inventoryService { get; set; }
        [Inject]
        public IUnitDataProvider unitData { get; set; }
        [Inject]
        public IUnitModelFactory unitModelFactory { get; set; }
        [Inject]
        public IUpgradeDataProvider upgradeData { get; set; }
        [Inject]
        public ILootDataProvider lootData { get; set; }
        [Inject]
        public IProductCatalogDataProvider productCatalogData { get; set; }
        [Inject]
        public IProductService productService { get; set; }
        [Inject]
        public IUnitSortingDataProvider unitSorting { get; set; }
        [Inject]
        public IFeatureLockingService featureLockingService { get; set; }
        [Inject]
        public InventoryUpdatedSignal inventoryUpdatedSignal { get; set; }

        public Dictionary<string, UnitModel> ownedBuildings { get; private set; }
        public Dictionary<string, UnitModel> ownedSensos { get; private set; }
        /// <summary>
        /// Units and sensos, each class at the highest level owned.
        /// </summary>
        public Dictionary<string, UnitModel> ownedUnits { get; private set; }
        public Dictionary<string, UnitInventoryUnitItemData> unitDataLookup { get; private set; }
        public Dictionary<string, UnitInventoryItemData> skinDataLookup { get; private set; }
        public List<UnitModel> sortedUnits { get; private set; }
        public List<string> sortedSkinIds { get; private set; }
        public UnitMaxStatsGlobal unitMaxStatsGlobal { get; private set; }

        /// <summary>
        /// Shop entries by id, as the product service answered them.
        /// </summary>
        private Dictionary<string, ProductEntryVO> shopEntries = new Dictionary<string, ProductEntryVO>();

        public UnitInventoryService()
        {
            ownedBuildings = new Dictionary<string, UnitModel>();
            ownedSensos = new Dictionary<string, UnitModel>();
            ownedUnits = new Dictionary<string, UnitModel>();
            unitDataLookup = new Dictionary<string, UnitInventoryUnitItemData>();
            skinDataLookup = new Dictionary<string, UnitInventoryItemData>();
            sortedUnits = new List<UnitModel>();
            sortedSkinIds = new List<string>();
        }

        /// <summary>
        /// Builds the lookups from the unit data, then follows the inventory: each unit and skin
        /// category is requested, and any update of the inventory rebuilds what is owned.
        /// </summary>
        public void Init()
        {
            unitDataLookup.Clear();
            skinDataLookup.Clear();
            foreach (UnitVO unitVO in unitData)
            {
                unitDataLookup[unitVO.id] = new UnitInventoryUnitItemData { upgradeVO = upgradeData[unitVO.id] };
                foreach (string skinId in SkinIds(unitVO).Where(id => !skinDataLookup.ContainsKey(id)))
                {
                    skinDataLookup[skinId] = new UnitInventoryItemData();
                }
            }
            sortedSkinIds = SortBy(skinDataLookup.Keys, id => id, SortingOrder(data => data.unit_skin)).ToList();
            unitMaxStatsGlobal = GetMaxStats(unitData.allUnitModels.Values.ToList());

            inventoryUpdatedSignal.AddListener(OnInventoryUpdated);
            foreach (InventoryCategoryBase category in DATA_CATEGORIES.Concat(SKIN_CATEGORIES))
            {
                inventoryService.RequestInventory(category, OnItemsRetrieved);
            }

            List<string> shopEntryIds = unitDataLookup.Keys.Concat(skinDataLookup.Keys).Select(ShopEntryId).Where(id => id != null).Distinct().ToList();
            if (shopEntryIds.Count > 0)
            {
                productService.RequestProductEntries(shopEntryIds, null, OnShopEntriesRetrieved);
            }
        }

        void OnItemsRetrieved(List<ItemVO> items, bool success)
        {
            if (!success)
            {
                Logger.Error("Could not get the units and skins the player owns");
                return;
            }
            Rebuild();
        }

        void OnInventoryUpdated(List<ItemVO> items)
        {
            Rebuild();
        }

        void OnShopEntriesRetrieved(GetProductEntryResponseVO response, bool success)
        {
            if (!success)
            {
                Logger.Error("Could not get the shop entries of the units and skins");
                return;
            }
            foreach (ProductEntryVO entry in response.items)
            {
                shopEntries[entry.id] = entry;
            }
            Rebuild();
        }

        /// <summary>
        /// Refills the owned dictionaries and the lookups' items in place, so views holding them
        /// see the change.
        /// </summary>
        void Rebuild()
        {
            ownedUnits.Clear();
            ownedSensos.Clear();
            ownedBuildings.Clear();
            foreach (string unitId in inventoryService.GetOwnedAllUnitTypesData())
            {
                UnitModel unit;
                if (!unitData.allUnitModels.TryGetValue(unitId, out unit))
                {
                    Logger.Error("Owned unit data has no unit: " + unitId);
                    continue;
                }
                Dictionary<string, UnitModel> owned = unit.isBuilding ? ownedBuildings : ownedUnits;
                UnitModel current;
                if (owned.TryGetValue(unit.unitClass, out current) && current.upgrade_level >= unit.upgrade_level)
                {
                    continue;
                }
                owned[unit.unitClass] = unit;
                if (unit.isSenso)
                {
                    ownedSensos[unit.unitClass] = unit;
                }
            }
            sortedUnits = GetLatestSortedUnits(ownedUnits.Values.ToList()).ToList();

            foreach (var pair in unitDataLookup)
            {
                SetItem(pair.Key, pair.Value, OwnedItems(pair.Key, DATA_CATEGORIES).FirstOrDefault());
            }
            foreach (var pair in skinDataLookup)
            {
                SetItem(pair.Key, pair.Value, OwnedItems(pair.Key, SKIN_CATEGORIES).FirstOrDefault());
            }
            Logger.Log("Unit inventory: " + ownedUnits.Count + " units, " + ownedBuildings.Count + " buildings", GameLoggerLevel.UNIT_INVENTORY);
        }

        /// <summary>
        /// An owned item has no shop entry: it is recruited only once.
        /// </summary>
        void SetItem(string productId, UnitInventoryItemData data, ItemVO item)
        {
            data.itemVO = item;
            ProductEntryVO entry = null;
            string entryId = ShopEntryId(productId);
            if (item == null && entryId != null)
            {
                shopEntries.TryGetValue(entryId, out entry);
            }
            data.productEntryVO = entry;
        }

        /// <summary>
        /// The shop entry its catalog product names, or null.
        /// </summary>
        string ShopEntryId(string productId)
        {
            if (!productCatalogData.ContainsKey(productId))
            {
                return null;
            }
            ProductVO product = productCatalogData[productId];
            return product == null || string.IsNullOrEmpty(product.shop_entry_id) ? null : product.shop_entry_id;
        }

        /// <summary>
        /// Not every unit has skins.
        /// </summary>
        static IEnumerable<string> SkinIds(UnitVO unitVO)
        {
            return unitVO.visual_ids == null ? Enumerable.Empty<string>() : unitVO.visual_ids.Keys;
        }

        IEnumerable<ItemVO> OwnedItems(string templateId, InventoryCategoryBase[] categories)
        {
            // An item cached under several categories comes back once for each.
            return inventoryService.GetItemsByTemplateId(templateId).Distinct()
                .Where(item => categories.Any(category => item.tag_ids.Contains(category.id)));
        }

        List<string> SortingOrder(Func<UnitSortingVO, List<string>> order)
        {
            return unitSorting.sortingData == null ? null : order(unitSorting.sortingData);
        }

        /// <summary>
        /// In the order the sorting data gives; what it does not name comes last, in its own order.
        /// </summary>
        static IEnumerable<T> SortBy<T>(IEnumerable<T> items, Func<T, string> key, List<string> order)
        {
            return items.OrderBy(item =>
            {
                int index = order == null ? -1 : order.IndexOf(key(item));
                return index < 0 ? int.MaxValue : index;
            });
        }

        UnitMaxStatsGlobal GetMaxStats(List<UnitModel> units)
        {
            return new UnitMaxStatsGlobal
            {
                health = units.Select(unit => unit.hpMax).DefaultIfEmpty().Max(),
                strength = units.Select(unit => unit.baseAttack).DefaultIfEmpty().Max(),
                movePoints = units.Select(unit => unit.movePoints).DefaultIfEmpty().Max(),
                pointValue = units.Select(unit => unit.pointValue).DefaultIfEmpty().Max(),
                deployCost = units.Select(unit => unit.deployCost).DefaultIfEmpty().Max(),
                lootValue = units.Select(unit => !string.IsNullOrEmpty(unit.droppedLootId) && lootData.TryGetValue(unit.droppedLootId, out LootVO loot) ? loot.funds : 0).DefaultIfEmpty().Max()
            };
        }

        public bool OwnsAnySkins(UnitVO unitVO)
        {
            return SkinIds(unitVO).Any(IsSkinOwned);
        }

        public bool IsSkinOwned(string skinId)
        {
            return NumberOfUnitSkinsOwned(skinId) > 0;
        }

        /// <summary>
        /// A skin some shop entry sells, owned or not.
        /// </summary>
        public bool IsShopSkin(string skinId)
        {
            return ShopEntryId(skinId) != null;
        }

        /// <summary>
        /// The form is "unitId:skinId", as an army line writes class and skin.
        /// </summary>
        public UnitModel GetUnitFromUnitDataVisualString(string data)
        {
            string[] unitAndSkin = data.Split(':');
            UnitModel unit = unitModelFactory.CreateUnitModel(unitAndSkin[0]);
            if (unitAndSkin.Length > 1 && !string.IsNullOrEmpty(unitAndSkin[1]))
            {
                unit.selectedSkinId = unitAndSkin[1];
            }
            return unit;
        }

        public string GetUnitDataVisualStringFromUnit(UnitModel unit)
        {
            return unit.id + ":" + unit.selectedOrDefaultSkin;
        }

        /// <summary>
        /// The first of the unit's skins the player owns, or null.
        /// </summary>
        public string GetCurrentOwnedSkinId(UnitVO unitVo)
        {
            return SkinIds(unitVo).FirstOrDefault(IsSkinOwned);
        }

        /// <summary>
        /// One unit a class, its highest level, in the sorting data's class order.
        /// </summary>
        public UnitModel[] GetLatestSortedUnits(List<UnitModel> units)
        {
            IEnumerable<UnitModel> latest = units.GroupBy(unit => unit.unitClass)
                .Select(group => group.OrderByDescending(unit => unit.upgrade_level).First());
            return SortBy(latest, unit => unit.unitClass, SortingOrder(data => data.unit_class)).ToArray();
        }

        /// <summary>
        /// The classes whose feature is still locked.
        /// </summary>
        public List<string> featureLockedUnits
        {
            get
            {
                return unitData.allUnitModels.Values.Where(unit => !unit.isBuilding && featureLockingService.FeatureLockStateForId(unit.UnitVo.lockId) == FeatureLockState.Locked)
                    .Select(unit => unit.unitClass).Distinct().ToList();
            }
        }

        public int NumberOfUnitSkinsOwned(string id)
        {
            return (int)OwnedItems(id, SKIN_CATEGORIES).Sum(item => item.quantity);
        }

        /// <summary>
        /// Owned is used: a class past level 0.
        /// </summary>
        public bool IsUnitOwned(string classId)
        {
            UnitModel unit;
            return (ownedUnits.TryGetValue(classId, out unit) || ownedBuildings.TryGetValue(classId, out unit)) && unit.upgrade_level > 0;
        }

        /// <summary>
        /// Unlocked by the player's level, and not yet acknowledged.
        /// </summary>
        public bool IsUnitUndiscovered(string classId)
        {
            UnitVO unitVO = unitData.FirstOrDefault(vo => vo.unit_class == classId);
            return unitVO != null && featureLockingService.FeatureLockStateForId(unitVO.lockId) == FeatureLockState.ReadyToUnlock;
        }

        /// <summary>
        /// Still at level 0, with a skin of it owned.
        /// </summary>
        public bool IsUnitNewlyDiscovered(string classId)
        {
            UnitModel unit;
            return ownedUnits.TryGetValue(classId, out unit) && unit.upgrade_level == 0 && OwnsAnySkins(unit.UnitVo);
        }

        /// <summary>
        /// No shop sells a skin of the class.
        /// </summary>
        public bool IsUnitUnobtainable(string classId)
        {
            return !unitData.Where(unitVO => unitVO.unit_class == classId).SelectMany(SkinIds).Any(IsShopSkin);
        }
    }
}
