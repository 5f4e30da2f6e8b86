/*
 * Tracks the highest upgrade level the player owns for each entity class (units, buildings and
 * super powers) and answers questions about the next upgrade. Init creates the cache, asks the
 * inventory service for upgrade and building items, and subscribes to inventory updates. Every
 * item list that arrives passes through AddUpdateCurrentUpgrades, which turns tagged items into
 * EntityUpgrade objects and keeps the highest level per classId. RequestUpgrade sends a network
 * request and, on success, feeds the returned items into both the inventory cache and this cache.
 * The query methods combine the cache with upgrade, unit and component data to compute costs, skin
 * counts, XP and availability. Init must run first, because the cache is null until then.
 */
using System.Collections.Generic;
using System.Linq;
using RalveZa;
using UnityEngine;

namespace RalveZa
{
    public class EntityUpgradeService : MonoBehaviour, IEntityUpgradeService
    {
        #region Injected dependencies

        [Inject]
        public INetworkService networkService
        {
            get;
            set;
        }

        [Inject]
        public IMessageService messageService
        {
            get;
            set;
        }

        [Inject]
        public IUnitDataProvider unitData
        {
            get;
            set;
        }

        [Inject]
        public ISuperPowersService superPowerService
        {
            get;
            set;
        }

        [Inject]
        public IUnitModelFactory unitModelFactory
        {
            get;
            set;
        }

        [Inject]
        public IUnitInventoryService unitInventoryService
        {
            get;
            set;
        }

        [Inject]
        public IUpgradeDataProvider upgradeData
        {
            get;
            set;
        }

        [Inject]
        public IInventoryService inventoryService
        {
            get;
            set;
        }

        [Inject]
        public IPurchaseService purchaseService
        {
            get;
            set;
        }

        [Inject]
        public InventoryUpdatedSignal inventoryUpdatedSignal
        {
            get;
            set;
        }

        [Inject]
        public IComponentDataProvider componentDataProvider
        {
            get;
            set;
        }

        [Inject]
        public IProductCatalogDataProvider productCatalogData
        {
            get;
            set;
        }

        [Inject]
        public IUserModel userModel
        {
            get;
            set;
        }

        #endregion Injected dependencies

        /// <summary>
        /// Maps classId to the highest-level EntityUpgrade seen for that class; created in Init and
        /// emptied by RefreshToLatestUpgrades.
        /// </summary>
        private Dictionary<string, EntityUpgrade> entityUpgradeCache;

        public void Init()
        {
            entityUpgradeCache = new Dictionary<string, EntityUpgrade>();
            // The cache must already exist here, because RefreshToLatestUpgrades starts by
            // clearing it.
            RefreshToLatestUpgrades();
            // Later inventory updates merge into the cache through UpdateEntityUpgrade, which can
            // raise a stored level but never lower it.
            inventoryUpdatedSignal.AddListener(AddUpdateCurrentUpgrades);
        }

        public void RefreshToLatestUpgrades()
        {
            // Clearing drops every level, so lookups return null and counts are zero until the
            // callbacks below repopulate the cache.
            entityUpgradeCache.Clear();

            // Both requests share one handler, and each result is merged on its own; because the
            // merge keeps the higher level, arrival order does not change the final cache.
            inventoryService.RequestInventory(InventoryCategory.ENTITY_UPGRADE, OnItemsRetrievedHandlerUnitData, false);
            inventoryService.RequestInventory(InventoryCategory.BUILDINGDATA, OnItemsRetrievedHandlerUnitData, false);
        }

        /// <summary>
        /// The handler receives the new currency balance and the resulting EntityUpgrade on
        /// success, or (null, null) on failure.
        /// </summary>
        public void RequestUpgrade(UpgradeEntryData upgradeEntryData, UpgradeResponseHandler onUpgradeResponseHandler)
        {
            Logger.Log("Requesting upgrade of : " + upgradeEntryData.upgrade_id, GameLoggerLevel.UNIT_UPGRADES);
            UpgradeRequestVO requestVO = new UpgradeRequestVO(upgradeEntryData);
            requestVO.onSuccess = (upgradeResponseVO) =>
            {
                // Copying into a new list lets updated items be appended without altering the
                // response's own items list.
                List<ItemVO> itemsToAddToCache = new List<ItemVO>(upgradeResponseVO.items);
                itemsToAddToCache.AddRange(upgradeResponseVO.updated_inventory_items);
                inventoryService.AddItemsToCache(itemsToAddToCache);
                // deleted_inventory_items may be absent; when present, only their item ids are
                // passed on for removal.
                if (upgradeResponseVO.deleted_inventory_items != null)
                {

                    inventoryService.RemoveInventoryItemsById(upgradeResponseVO.deleted_inventory_items.Select((i) => { return i.item_id; }).ToList());
                }
                // Only the newly granted items feed this service's cache; updated_inventory_items
                // go to the inventory cache alone.
                AddUpdateCurrentUpgrades(upgradeResponseVO.items);

                Logger.Log("Unit upgrade output items:\n" + string.Join("\n", upgradeResponseVO.items.Select((i) => { return i.ToString(); }).ToArray()), GameLoggerLevel.UNIT_UPGRADES);
                // Unit and building items are resolved through unitData by template_id; only the
                // first resolved unit is used.
                ItemVO[] unitItemsUpgraded = upgradeResponseVO.items.Where((item) => {
                    return item.tag_ids.Contains(InventoryCategory.UNITDATA.id) || item.tag_ids.Contains(InventoryCategory.BUILDINGDATA.id);
                }).ToArray();
                UnitVO upgradedUnit = unitItemsUpgraded.Select((item) => { return unitData[item.template_id]; }).FirstOrDefault();
                EntityUpgrade upgradeData = null;
                if (upgradedUnit != null)
                {
                    upgradeData = CreateUnitUpgrade(upgradedUnit.id);
                }
                // When a super-power item is also present, it overrides the unit result, so the
                // handler gets at most one upgrade.
                ItemVO upgradedSuperPowerItem = upgradeResponseVO.items.Where((item) => { return item.tag_ids.Contains(InventoryCategory.SUPERPOWERDATA.id); }).FirstOrDefault();
                if (upgradedSuperPowerItem != null)
                {
                    upgradeData = CreateSuperPowerUpgrade(upgradedSuperPowerItem.template_id);
                }

                if (onUpgradeResponseHandler != null)
                {
                    onUpgradeResponseHandler.Invoke(upgradeResponseVO.currency_balance, upgradeData);
                }
            };
            // Handlers must accept a null balance and a null upgrade, since failure passes both.
            requestVO.onFailure = (responseVO) =>
            {
                if (onUpgradeResponseHandler != null)
                {
                    onUpgradeResponseHandler.Invoke(null, null);
                }
            };
            networkService.ExecuteRequest(requestVO);
        }

        /// <summary>
        /// Callback for both inventory requests; on failure, only an error is logged and the cache
        /// keeps whatever it holds.
        /// </summary>
        void OnItemsRetrievedHandlerUnitData(List<ItemVO> inventory, bool success)
        {
            if (success)
            {
                AddUpdateCurrentUpgrades(inventory);
            }
            else
            {
                Logger.Error("Could not get inventory information about what unitdata upgrades player have!");
            }
        }
        
        /// <summary>
        /// Items with no template_id, or with none of the unit, building or super-power tags, are
        /// skipped. An item tagged both UNITDATA and SUPERPOWERDATA takes the unit branch, because
        /// that tag is tested first. An item whose template cannot be resolved logs an error and is
        /// skipped.
        /// </summary>
        void AddUpdateCurrentUpgrades(List<ItemVO> items)
        {
            foreach (ItemVO item in items)
            {
                if (string.IsNullOrEmpty(item.template_id))
                {
                    continue;
                }
                EntityUpgrade entityUpgrade = null;
                if (item.tag_ids.Contains(InventoryCategory.UNITDATA.id) || item.tag_ids.Contains(InventoryCategory.BUILDINGDATA.id))
                {
                    entityUpgrade = CreateUnitUpgrade(item.template_id);
                }
                else if (item.tag_ids.Contains(InventoryCategory.SUPERPOWERDATA.id))
                {
                    entityUpgrade = CreateSuperPowerUpgrade(item.template_id);
                }
                else
                {
                    continue;
                }
                if (entityUpgrade == null)
                {
                    Logger.Error("Could not create entity upgrade from item with data '" + item.data + "'");
                    continue;
                }
                Logger.Log("Added inventory item " + item.template_id, GameLoggerLevel.UNIT_INVENTORY);
                UpdateEntityUpgrade(entityUpgrade);
            }
        }

        /// <summary>
        /// Returns null when the id is not in allUnitModels; otherwise pairs the model with its
        /// product catalog entry.
        /// </summary>
        public EntityUpgrade CreateUnitUpgrade(string unitId)
        {
            UnitModel unitModel;
            if (!unitData.allUnitModels.TryGetValue(unitId, out unitModel))
            {
                Logger.Error("Could not find unit with id '" + unitId + "'");
                return null;
            }
            return new EntityUpgrade(unitModel, productCatalogData[unitModel.id]);
        }

        /// <summary>
        /// Returns null when the super-power service has no component info; otherwise pairs it with
        /// its product catalog entry.
        /// </summary>
        public EntityUpgrade CreateSuperPowerUpgrade(string superPowerId)
        {
            SuperPowerComponentVO superPowerInfo = superPowerService.GetSuperPowerComponentInfo(superPowerId);
            if (superPowerInfo == null)
            {
                Logger.Error("Could not find super power with id '" + superPowerId + "'");
                return null;
            }
            return new EntityUpgrade(superPowerInfo, productCatalogData[superPowerInfo.id]);
        }

        /// <summary>
        /// Keeps only the higher level per class. For example, if level 2 is cached for a class, an
        /// incoming level 3 replaces it, while an incoming level 2 or 1 is ignored.
        /// </summary>
        void UpdateEntityUpgrade(EntityUpgrade entityUpgrade)
        {
            EntityUpgrade currentLevelUnitUpgrade;
            if (entityUpgradeCache.TryGetValue(entityUpgrade.classId, out currentLevelUnitUpgrade))
            {
                if (entityUpgrade.upgradeLevel > currentLevelUnitUpgrade.upgradeLevel)
                {
                    entityUpgradeCache[entityUpgrade.classId] = entityUpgrade;
                }
            }
            else
            {
                entityUpgradeCache.Add(entityUpgrade.classId, entityUpgrade);
            }
        }


        /// <summary>
        /// Linear scan over the cache. With no match, FirstOrDefault yields a default KeyValuePair
        /// whose Value is null, so the method returns null rather than throwing.
        /// </summary>
        public EntityUpgrade GetUpgradeForSkinId(string skinId)
        {
            return entityUpgradeCache.Where((e) =>
            {
                return e.Value.skinId == skinId;
            }).FirstOrDefault().Value;
        }

        /// <summary>
        /// Looks up level+1 within the same class, for example level 3 to 4: super powers go
        /// through componentDataProvider and every other type through unitData. Returns null when
        /// no such level exists.
        /// </summary>
        public EntityUpgrade GetNextUpgrade(EntityUpgrade upgrade)
        {
            if (upgrade.type == EntityUpgradeType.SuperPower)
            {
                SuperPowerComponentVO superPowerComponentVO = componentDataProvider.GetComponentByTypeAndLevel(upgrade.classId, upgrade.upgradeLevel + 1);
                return superPowerComponentVO != null ? CreateSuperPowerUpgrade(superPowerComponentVO.id) : null;
            }
            else
            {
                UnitVO unitVO = unitData.GetUnitVOForClassAndLevel(upgrade.classId, upgrade.upgradeLevel + 1);
                return unitVO != null ? CreateUnitUpgrade(unitVO.id) : null;
            }
        }

        /// <summary>
        /// Returns null for classes not yet cached, including while a refresh is still pending.
        /// </summary>
        public EntityUpgrade GetCurrentUpgradeLevelForClass(string unitClass)
        {
            EntityUpgrade upgradeVO;
            if (!entityUpgradeCache.TryGetValue(unitClass, out upgradeVO))
            {
                return null;
            }
            return upgradeVO;
        }

        /// <summary>
        /// Reports max level when no next upgrade exists or it has no upgrade record. Otherwise the
        /// next level's input_tag_records are checked by ValidatePayment, which decides between
        /// cost-blocked and available.
        /// </summary>
        public UpgradeAvailabityStatus GetUpgradeAvailabityStatus(EntityUpgrade unit)
        {
            EntityUpgrade nextUnitUpgrade = GetNextUpgrade(unit);
            if (nextUnitUpgrade == null || upgradeData[nextUnitUpgrade.entityId] == null) // The nextUnitUpgrade may not have the required upgrade info
                return UpgradeAvailabityStatus.UNAVAILABLE_UNIT_MAXLEVEL;

            UpgradeVO unitUpgradeVO = upgradeData[nextUnitUpgrade.entityId];
            if(!purchaseService.ValidatePayment(unitUpgradeVO.input_tag_records))
                return UpgradeAvailabityStatus.UNAVAILABLE_COST;

            return UpgradeAvailabityStatus.AVAILABLE;
        }
        /// <summary>
        /// Uses the upgrade record of the given entity itself, not its next level. Returns the
        /// upgrade_level of the first prerequisite whose id starts with "building_hq_", or 0 when
        /// there is none.
        /// </summary>
        public int GetCorpLevelRequired(EntityUpgrade unit)
        {
            UpgradeVO unitUpgradeVO = upgradeData[unit.entityId];
            UpgradePrerequisiteProductVO upgradePrerequisiteProductVO = unitUpgradeVO.prerequisite_product_records.Find((r) =>
            {
                return r.id.StartsWith("building_hq_");
            });
            if (upgradePrerequisiteProductVO == null)
                return 0;

            UnitVO prerequisiteUnitVO = unitData[upgradePrerequisiteProductVO.id];
            return prerequisiteUnitVO.upgrade_level;
        }

        /// <summary>
        /// Returns the skin quantity listed as an input for the next upgrade, or 0 whenever the
        /// class, the next level, its upgrade record or the skin entry is missing.
        /// </summary>
        public int GetNumberOfSkinsRequiredForNextUpgrade(string classId)
        {
            EntityUpgrade currentUnitUpgrade = GetCurrentUpgradeLevelForClass(classId);
            if (currentUnitUpgrade == null)
                return 0;
            EntityUpgrade nextUnitUpgrade = GetNextUpgrade(currentUnitUpgrade);
            if (nextUnitUpgrade == null || 
                upgradeData[nextUnitUpgrade.entityId] == null) // The nextUnitUpgrade may not have the required upgrade info
                return 0;
            // A next level of 1 is skipped. For example, a class cached at level 0 reports the
            // skin count from the level 2 record.
            if (nextUnitUpgrade.upgradeLevel == 1)
            {
                nextUnitUpgrade = GetNextUpgrade(nextUnitUpgrade);
                // The level 2 upgrade record itself is checked just below, before its inputs are
                // read.
                if (nextUnitUpgrade == null) // We may not have another upgrade after the second level
                    return 0;
            } 
            UpgradeVO unitUpgradeVO = upgradeData[nextUnitUpgrade.entityId];
            if(unitUpgradeVO == null)
            {
                Logger.Warn("Upgrade does not contain nextUnitUpgrade.id in the upgrade data: " + nextUnitUpgrade.entityId);
                return 0;
            }
            UpgradeInputItemVO skinRecord = unitUpgradeVO.input_product_records.FirstOrDefault((item) => { return item.id == nextUnitUpgrade.skinId; });
            if (skinRecord == null)
            {
                Logger.Warn("Upgrade does not contain proper input_product_records, no skin item found: " + nextUnitUpgrade.skinId);
                return 0;
            }
            return skinRecord.quantity;
        }

        /// <summary>
        /// Returns the next level's input_tag_records dictionary as stored, or a new empty
        /// dictionary when the next level or its record is missing.
        /// </summary>
        public Dictionary<string, int> GetUpgradeCost(EntityUpgrade unit)
        {
            EntityUpgrade nextUnitUpgrade = GetNextUpgrade(unit);
            if (nextUnitUpgrade == null || upgradeData[nextUnitUpgrade.entityId] == null) { // The nextUnitUpgrade may not have the required upgrade info
                return new Dictionary<string, int>();
            }
            UpgradeVO unitUpgradeVO = upgradeData[nextUnitUpgrade.entityId];
            if(unitUpgradeVO == null) {
                Logger.Warn("Upgrade does not contain nextUnitUpgrade.id in the upgrade data: " + nextUnitUpgrade.entityId);
                return new Dictionary<string, int>();
            }
            return unitUpgradeVO.input_tag_records;
        }

        /// <summary>
        /// XP granted by the next level's upgrade record, or 0 when the next level or its record is
        /// missing.
        /// </summary>
        public int GetUpgradeXP(EntityUpgrade unit)
        {
            EntityUpgrade nextUnitUpgrade = GetNextUpgrade(unit);
            if (nextUnitUpgrade == null || upgradeData[nextUnitUpgrade.entityId] == null)
            { // The nextUnitUpgrade may not have the required upgrade info
                return 0;
            }
            UpgradeVO unitUpgradeVO = upgradeData[nextUnitUpgrade.entityId];
            if (unitUpgradeVO == null)
            {
                Logger.Warn("Upgrade does not contain nextUnitUpgrade.id in the upgrade data: " + nextUnitUpgrade.entityId);
                return 0;
            }
            return unitUpgradeVO.xp;
        }


        /// <summary>
        /// Uses the cached level for the model's unitClass, not the level of the passed model, then
        /// builds a model for the following level through the factory.
        /// </summary>
        public UnitModel GetNextUpgrade(UnitModel unit)
        {
            EntityUpgrade currentUnitUpgrade = GetCurrentUpgradeLevelForClass(unit.unitClass);
            if (currentUnitUpgrade == null)
                return null;
            EntityUpgrade nextUnitUpgrade = GetNextUpgrade(currentUnitUpgrade);
            if (nextUnitUpgrade == null || upgradeData[nextUnitUpgrade.entityId] == null)
            { // The nextUnitUpgrade may not have the required upgrade info
                return null;
            }
            UnitVO unitVO = unitData[nextUnitUpgrade.entityId];
            return unitModelFactory.CreateUnitModel(unitVO, -1);
        }

        /// <summary>
        /// Returns null when the class is not cached; otherwise the UnitVO for the cached entityId.
        /// </summary>
        public UnitVO GetCurrentUpgradeLevelUnitVOForClass(string unitClass)
        {
            EntityUpgrade currentUpgrade = GetCurrentUpgradeLevelForClass(unitClass);
            if (currentUpgrade == null)
                return null;
            return unitData[currentUpgrade.entityId];
        }

        /// <summary>
        /// Entity ids of every cached upgrade that is not a super power, so units and buildings
        /// together.
        /// </summary>
        public List<string> GetAllCurrentUpgradeLevelUnitData()
        {
            return entityUpgradeCache.Values.Where((upgrade) => { return upgrade.type != EntityUpgradeType.SuperPower; })
                .Select((upgrade) => { return upgrade.entityId; }).ToList();
        }

        /// <summary>
        /// Entity ids of every cached super-power upgrade.
        /// </summary>
        public List<string> GetAllCurrentUpgradeLevelSuperPowerData()
        {
            return entityUpgradeCache.Values.Where((upgrade) => { return upgrade.type == EntityUpgradeType.SuperPower; })
                .Select((upgrade) => { return upgrade.entityId; }).ToList();
        }

        /// <summary>
        /// Counts cached entries still at level 0 for which at least one skin is owned.
        /// </summary>
        public int NumNewDeckCards()
        {
            EntityUpgrade[] allUnitUpgrades = entityUpgradeCache.Values.ToArray();
            int newDeckCards = 0;
            foreach (EntityUpgrade unitUpgrade in allUnitUpgrades)
            {
                int unitSkinsOwned = unitInventoryService.NumberOfUnitSkinsOwned(unitUpgrade.skinId);
                if (unitUpgrade.upgradeLevel == 0 && unitSkinsOwned > 0)
                    newDeckCards++;
            }
            return newDeckCards;
        }

        /// <summary>
        /// Buildings are excluded. Each remaining entry must pass CanEntityUpgrade and a payment
        /// check on its cost, so each entry triggers several data lookups.
        /// </summary>
        public int NumUpgradableDeckCards()
        {
            EntityUpgrade[] allUnitUpgrades = entityUpgradeCache.Values.ToArray();

            int upgradableDeckCards = 0; 
            foreach (EntityUpgrade unitUpgrade in allUnitUpgrades)
            {
                if (unitUpgrade.type == EntityUpgradeType.Building) {
                    continue;
                }
                if (CanEntityUpgrade(unitUpgrade) && purchaseService.ValidatePayment(GetUpgradeCost(unitUpgrade)))
                    upgradableDeckCards++;
            }
            return upgradableDeckCards;
        }

        /// <summary>
        /// True only when the level is above 0, the owned skins reach the required count, and the
        /// entity is not at max level. Cost is not checked here: a level 1 entity with 5 skins
        /// owned, 4 required and status UNAVAILABLE_COST returns true.
        /// </summary>
        public bool CanEntityUpgrade(EntityUpgrade entityUpgrade)
        {
            int unitSkinsOwned = unitInventoryService.NumberOfUnitSkinsOwned(entityUpgrade.skinId);
            int numberOfSkinsRequired = GetNumberOfSkinsRequiredForNextUpgrade(entityUpgrade.classId);
            UpgradeAvailabityStatus upgradeAvailabity = GetUpgradeAvailabityStatus(entityUpgrade);
            if (entityUpgrade.upgradeLevel > 0 && unitSkinsOwned >= numberOfSkinsRequired && upgradeAvailabity != UpgradeAvailabityStatus.UNAVAILABLE_UNIT_MAXLEVEL)
                return true;
            return false;
        }
    }
}
