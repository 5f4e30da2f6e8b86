/*
 * Ensures the player owns a UNIT_UPGRADE_UNLOCK_TIMERS inventory item, creating it on the server
 * when the local cache has none and adding the result to the cache. Before that check it stops the
 * test framework's "Start" timer and logs the elapsed load time.
 */
using System.Collections.Generic;
using strange.extensions.command.impl;

namespace RalveZa
{
    public class GrantUpgradeUnlockTimerItemCommand : Command
    {
        [Inject]
        public INetworkService networkService { get; set; }
        [Inject]
        public IMessageService messageService { get; set; }
        [Inject]
        public IInventoryService inventoryService { get; set; }
        [Inject]
        public IEntityUpgradeService entityUpgradeService { get; set; }

        public override void Execute()
        {
            string unitUpgradeUnlockTimers = InventoryCategory.UNIT_UPGRADE_UNLOCK_TIMERS.id;
            TestFrameworkImpl testFramework = TestFrameworkImpl.GetInstance();
            // The timer is stopped and logged on every run, including runs that return early
            // because the item already exists.
            string testTimer = testFramework.StopTest("Start");
            Logger.Log("Loading into the game takes: " + testTimer);
            // An existing item leaves nothing to grant, so the command returns without Retain and
            // ends immediately.
            if (inventoryService.GetItemsByTagId(unitUpgradeUnlockTimers).Count > 0)
            {
                Logger.Log("UNIT_UPGRADE_UNLOCK_TIMERS item exists", GameLoggerLevel.FEATURE_UNLOCK);
                return;
            }

            Retain();

            CreateItemRequestVO request = new CreateItemRequestVO(new List<string>() { unitUpgradeUnlockTimers }, 1);

            request.onSuccess = (response) =>
            {
                Logger.Log("UNIT_UPGRADE_UNLOCK_TIMERS item granted", GameLoggerLevel.FEATURE_UNLOCK);
                inventoryService.AddItemsToCache(response.items);
            };

            request.onFailure = (response) =>
            {
                messageService.ShowError("Could not complete network call: " + response.error, true);
            };

            // Release happens only here, so the command stays retained until the request reports
            // completion; unlike the feature acknowledgement grant, no unlocks are refreshed.
            request.onComplete = (response) =>
            {
                Release();
            };

            networkService.ExecuteRequest(request);
        }

    }
}
