/*
 * Resets the inventory cache to the items from the login response and also starts a reload of the
 * latest trigger collection data and match data. The reset runs immediately in Execute and again
 * through ReInit once the match data load calls back, so the cache is rebuilt from the same login
 * items twice.
 */
using UnityEngine.Networking;
using strange.extensions.command.impl;

namespace RalveZa
{
    public class ReInitInventoryCommand : Command
    {
        [Inject]
        public LoginResponseVO loginResponseVO { get; set; }

        /* SERVICE */
        [Inject]
        public IInventoryService inventoryService { get; set; }
        [Inject]
        public IMatchDataController matchDataController { get; set; }
        [Inject]
        public ITriggerDataProvider triggerDataProvider { get; set; }

        public override void Execute()
        {
            // The trigger load is started before the immediate reset below, but its callback, and
            // the match data load chained inside it, runs only when the loader calls back.
            matchDataController.LoadLatest<ITriggerDataProvider, SwfTriggerCollectionVO>(triggerDataProvider, "triggerCollectionData", (string triggers) =>
            {
                matchDataController.LoadLatestData(ReInit);
            });
            inventoryService.ReInit();
            inventoryService.AddItemsToCache(loginResponseVO.items);
        }

        /// <summary>
        /// Clears the cache and re-adds the login items; passed as the callback of the latest match
        /// data load.
        /// </summary>
        public void ReInit()
        {
            inventoryService.ReInit();
            inventoryService.AddItemsToCache(loginResponseVO.items);
        }
    }
}
