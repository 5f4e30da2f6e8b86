/*
 * Keeps the player's XP, level, cred and PvP tier in the user model, plus per-building XP items,
 * in step with inventory. Init seeds the building lookup with two items that carry only a template
 * id, builds the reverse template-to-class map, subscribes to the inventory and level-change
 * signals, and requests the XP inventories. Every item list then flows through
 * UpdateXPAndBuildingsFromInventory. Level-change notification items are held until
 * HandleLevelUpNotifications applies them and sends a delete request for each one.
 */
using System.Collections.Generic;
using System.Linq;
using RalveZa;
using UnityEngine;

namespace RalveZa
{
    public class XPService : IXPService
    {
        #region Injected dependencies

        [Inject]
        public IMessageService messageService
        {
            get;
            set;
        }

        [Inject]
        public INetworkService networkService
        {
            get;
            set;
        }

        [Inject]
        public IEntityUpgradeService entityUpgradeService
        {
            get;
            set;
        }

        [Inject]
        public IFeatureLockingService featureLockingService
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

        [Inject]
        public IProductCatalogDataProvider productCatalogData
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
        public InventoryUpdatedSignal inventoryUpdatedSignal
        {
            get;
            set;
        }

        [Inject]
        public LevelChangedNotificationSignal levelChangedNotificationSignal
        {
            get;
            set;
        }

        [Inject]
        public UpdateExperienceVisualSignal updateExperienceVisualSignal
        {
            get;
            set;
        }

        [Inject]
        public UpdateLevelProgressSignal updateLevelProgressSignal
        {
            get;
            set;
        }

        [Inject]
        public IExperienceDataProvider experienceDataProvider
        {
            get;
            set;
        }

        [Inject]
        public CredChangeNotificationSignal credChangeNotificationSignal
        {
            get;
            set;
        }

        #endregion Injected dependencies

        /// <summary>
        /// Reverse of buildingXPLookup, from template_id to class key; only the two templates
        /// seeded in Init are recognised.
        /// </summary>
        private Dictionary<string, string> buildingXpTemplateToClassID;

        /// <summary>
        /// Replaced wholesale by each level-change signal and emptied after handling.
        /// </summary>
        private List<ItemVO> pendingLevelNotifs = new List<ItemVO>();

        /// <summary>
        /// Keyed by building class ("HQ", "GENERATOR"); each value is replaced by the matching XP
        /// item received from inventory.
        /// </summary>
        public Dictionary<string, ItemVO> buildingXPLookup
        {
            get;
            private set;
        }

        public void Init()
        {
            buildingXPLookup = new Dictionary<string, ItemVO>();
            buildingXPLookup.Add("HQ", new ItemVO { template_id = "xp_hq" });
            buildingXPLookup.Add("GENERATOR", new ItemVO { template_id = "xp_generator" });

            // Built after both adds; ToDictionary throws if two entries share a template id.
            buildingXpTemplateToClassID = buildingXPLookup.ToDictionary(kv => kv.Value.template_id, kv => kv.Key);

            inventoryUpdatedSignal.AddListener(OnInventoryUpdated);
            levelChangedNotificationSignal.AddListener(OnLevelChangedNotifications);
            RefreshXpInventory(true);
        }

        public void RefreshXpInventory(bool forceRefresh = true)
        {
            // Both categories report to the same callback, each merged independently.
            inventoryService.RequestInventory(InventoryCategory.XP_BUILDING, OnInventoryReceived, true);
            inventoryService.RequestInventory(InventoryCategory.XP, OnInventoryReceived, true);
        }

        void OnInventoryReceived(List<ItemVO> items, bool success)
        {
            // On failure, nothing in the user model or the lookup changes.
            if (!success)
            {
                Logger.Error("Could not receive building XP items from inventory! THIS IS BAD");
                return;
            }
            UpdateXPAndBuildingsFromInventory(items);
        }

        void OnInventoryUpdated(List<ItemVO> items)
        {
            UpdateXPAndBuildingsFromInventory(items);
        }

        /// <summary>
        /// Dispatches the visual update on every call, even for an empty list. Upgrades and unlocks
        /// are refreshed only when an XP or building XP item was seen; cred and tier items alone do
        /// not trigger a refresh.
        /// </summary>
        void UpdateXPAndBuildingsFromInventory(List<ItemVO> items)
        {
            bool trackPurchaseAttribute = false;
            foreach (ItemVO item in items)
            {
                if (item.tag_ids.Contains(InventoryCategory.XP_BUILDING.id))
                {
                    trackPurchaseAttribute = true;
                    string classID;
                    if (buildingXpTemplateToClassID.TryGetValue(item.template_id, out classID))
                    {
                        Logger.Log("UPDATED BUILDING XP " + classID + "   " + item, GameLoggerLevel.UNIT_UPGRADES);
                        buildingXPLookup[classID] = item;
                    }
                    else
                    {
                        Logger.Error("Could not find building class for xp item: " + item);
                    }
                }
                else if (item.tag_ids.Contains(InventoryCategory.XP.id))
                {
                    trackPurchaseAttribute = true;
                    userModel.xp = item.quantity;
                }
                else if (item.tag_ids.Contains(InventoryCategory.PVP_CRED.id))
                {
                    userModel.cred = item.quantity;
                    credChangeNotificationSignal.Dispatch();
                }
                else if (item.tag_ids.Contains(InventoryCategory.PVP_TIER.id))
                {
                    userModel.pvpTier = item.quantity;
                }
            }
            updateExperienceVisualSignal.Dispatch(new UpdateExperienceVisualParam());
            // Level only rises here. For example, at level 3 with xp 1200 and thresholds of 500,
            // 1000 and 1500 for levels 3, 4 and 5, the level becomes 5 and the progress signal
            // fires once, with 5.
            if (experienceDataProvider.GetNextLevelXp(userModel.level) <= userModel.xp)
            {
                while (experienceDataProvider.GetNextLevelXp(userModel.level) <= userModel.xp)
                {
                    userModel.level += 1;
                }
                updateLevelProgressSignal.Dispatch(userModel.level);
            }

            if (trackPurchaseAttribute)
            {
                // This clears the upgrade cache before it is refilled from new inventory requests.
                entityUpgradeService.RefreshToLatestUpgrades();
                featureLockingService.RetrieveUnlocks();
            }
        }

        void OnLevelChangedNotifications(List<ItemVO> items)
        {
            // Any earlier unhandled notifications are dropped, not appended.
            pendingLevelNotifs = items;
        }

        public void HandleLevelUpNotifications()
        {
            int targetLevel;
            foreach (ItemVO notification in pendingLevelNotifs)
            {
                // On a parse failure targetLevel becomes 0, so the level is left unchanged but the
                // notification is still deleted.
                int.TryParse(notification.data, out targetLevel);
                if (targetLevel > userModel.level)
                {
                    updateLevelProgressSignal.Dispatch(targetLevel);
                    userModel.level = targetLevel;
                }
                // The list is still non-empty during the loop, because it is only reset after the
                // loop ends.
                DeleteNotification(notification.item_id);
            }

            pendingLevelNotifs = new List<ItemVO>();
        }

        private void DeleteNotification(string key)
        {

            // Sends a request only while notifications are pending; once the list is reset, calls
            // do nothing.
            if (pendingLevelNotifs.Count > 0)
            {
                DeleteItemRequestVO requestVO = new DeleteItemRequestVO(key);

                // send the request
                networkService.ExecuteRequest(requestVO);
            }
        }

    }
}
